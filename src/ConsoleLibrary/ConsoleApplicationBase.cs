using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using BaseLibrary;

namespace ConsoleLibrary
{
	/// <summary>
	/// Base of a console program: reads the command line into a new TArgs, prints the help, and
	/// runs OnExecute, whose result becomes the process's exit code.
	/// </summary>
	/// <typeparam name="TArgs">The class whose public fields carry a <see cref="ParameterAttribute"/>.</typeparam>
	public abstract class ConsoleApplicationBase<TArgs> : ApplicationBase where TArgs : new()
	{
		// The fields of base classes come first, so that their parameters lead the help.
		private static readonly FieldInfo[] Parameters = typeof(TArgs).GetFields()
			.Where(f => f.IsDefined(typeof(ParameterAttribute), true))
			.OrderBy(f => f.DeclaringType == typeof(TArgs)).ToArray();

		/// <summary>
		/// The arguments read from the command line.
		/// </summary>
		protected TArgs Arguments { get; private set; }

		/// <summary>
		/// Printed at the end of the help.
		/// </summary>
		protected string AdditionalHelpText { get; set; } = string.Empty;

		protected abstract ExitCodes OnExecute();

		/// <summary>
		/// Runs the program with the process's command-line arguments and sets its exit code.
		/// </summary>
		public virtual void Run()
		{
			Environment.ExitCode = (int)Run(Environment.GetCommandLineArgs().Skip(1).ToArray());
		}

		private ExitCodes Run(string[] args)
		{
			if (args.Length == 0 || args.Any(a => a == "/?" || a == "-?" || a.Equals("/help", StringComparison.OrdinalIgnoreCase) || a.Equals("-help", StringComparison.OrdinalIgnoreCase)))
			{
				WriteHelp();
				return ExitCodes.Success;
			}

			string error = ReadArguments(args);
			if (error != null)
			{
				WriteError(error);
				WriteLine();
				WriteHelp();
				return ExitCodes.InvalidArguments;
			}

			try
			{
				return OnExecute();
			}
			catch (Exception ex)
			{
				WriteError(ex.Message);
				HandleException(ex);
				return ExitCodes.UnhandledException;
			}
		}

		/// <summary>
		/// Fills Arguments from /name:value or -name:value; the value runs to the end of the
		/// argument. Returns the error, or null.
		/// </summary>
		private string ReadArguments(string[] args)
		{
			var arguments = new TArgs();
			var given = new HashSet<FieldInfo>();
			foreach (var arg in args)
			{
				var match = Regex.Match(arg, "^[/-]([^:]+):?(.*)$", RegexOptions.Singleline);
				var field = Parameters.FirstOrDefault(f => match.Success && NameOf(f).Equals(match.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
				if (field == null)
					return "Unknown parameter: " + arg;

				string value = match.Groups[2].Value;
				try
				{
					field.SetValue(arguments, field.FieldType == typeof(Uri) ? new Uri(value) : Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
				}
				catch (Exception ex)
				{
					return string.Format("Invalid value for parameter {0}: {1}", NameOf(field), ex.Message);
				}
				given.Add(field);
			}

			var missing = Parameters.FirstOrDefault(f => AttributeOf(f).Required && !given.Contains(f));
			if (missing != null)
				return "Missing required parameter: " + NameOf(missing);

			Arguments = arguments;
			return null;
		}

		private static ParameterAttribute AttributeOf(FieldInfo field)
		{
			return field.GetCustomAttribute<ParameterAttribute>(true);
		}

		private static string NameOf(FieldInfo field)
		{
			return AttributeOf(field).ParameterName ?? field.Name;
		}

		private static string UsageOf(FieldInfo field)
		{
			return "/" + NameOf(field) + ":" + AttributeOf(field).ValueName;
		}

		private void WriteHelp()
		{
			WriteLine("Usage: " + ExeName + " " + string.Join(" ", Parameters.Select(f => AttributeOf(f).Required ? UsageOf(f) : "[" + UsageOf(f) + "]")));
			WriteLine();
			foreach (var field in Parameters)
			{
				var attribute = AttributeOf(field);
				var text = new[] { attribute.Description, attribute.ExampleUsage, attribute.Required ? "(required)" : null };
				WriteLine(string.Format("  {0,-28} {1}", UsageOf(field), string.Join(" ", text.Where(t => t != null))));
			}
			WriteLine();
			WriteLine(AdditionalHelpText);
		}

		private static void WriteError(string message)
		{
			Console.ForegroundColor = ConsoleColor.Red;
			Console.Error.WriteLine(message);
			Console.ResetColor();
		}

		protected void Write(string value)
		{
			Console.Write(value);
		}

		protected void WriteLine()
		{
			Console.WriteLine();
		}

		protected void WriteLine(string value)
		{
			Console.WriteLine(value);
		}

		/// <summary>
		/// Writes a formatted line in the given colour, then restores the previous colour.
		/// </summary>
		protected void WriteLine(ConsoleColor color, string format, params object[] args)
		{
			var previous = Console.ForegroundColor;
			Console.ForegroundColor = color;
			Console.WriteLine(format, args);
			Console.ForegroundColor = previous;
		}
	}
}
