using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace BaseLibrary
{
	/// <summary>
	/// Contains basic application attributes such as path, exe name, and methods for unhandled exception handling.
	/// </summary>
	public abstract class ApplicationBase
	{
		#region Properties

		/// <summary>
		/// Path of the current application.
		/// </summary>
		public string AppPath { get; }

		/// <summary>
		/// Gets the file name of the currently executing application.
		/// </summary>
		/// <value>The exe name.</value>
		public string ExeName { get; }

		/// <summary>
		/// Gets the file name of the currently executing application without its extension.
		/// </summary>
		/// <value>The exe name without extension.</value>
		public string ExeNameWithoutExtension { get; }

		/// <summary>
		/// Defaults to the temp folder. Subclasses may point the dump somewhere else.
		/// </summary>
		protected internal string ExceptionLogPath { get; protected set; }

		#endregion


		/// <summary>
		/// Parameterless initializer.
		/// </summary>
		public ApplicationBase()
		{
			// The names come from the version resource's OriginalFilename, not the file on disk,
			// so renaming the exe changes neither ExeName nor the dump file name.
			var version = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
			var filename = version.OriginalFilename;

			AppPath = Path.GetDirectoryName(Application.ExecutablePath);
			ExeName = Path.GetFileName(filename);
			ExeNameWithoutExtension = Path.GetFileNameWithoutExtension(filename);

			// Default location for exception logging should be temp
			this.ExceptionLogPath = Path.GetTempPath();
		}

		/// <summary>
		/// Handles the specified exception by dumping the relevant details to stderr or file and/or returning an Exit Code.
		/// </summary>
		/// <param name="ex">The exception to handle.</param>
		[ExcludeFromCodeCoverage]
		protected internal virtual void HandleException(Exception ex)
		{
			// Default behavior for exception is to write details to file
			try
			{
				// If writing the dump fails, the original exception goes to stderr and the dump's
				// own error is discarded.
				DumpExceptionToFile(ex, null);
			}
			catch
			{
				Console.Error.WriteLine("Exception on DumpExceptionToFile: " + ex.ToString());
			}
		}

		/// <summary>
		/// Saves the unhandled exception info to a file, along with an active trace log if available.
		/// </summary>
		/// <param name="ex">The exception.</param>
		/// <param name="traceLog">The trace log if available, or <see langword="null"/>.</param>
		internal void DumpExceptionToFile(Exception ex, string traceLog)
		{
			// write the exception to a known location for debugging
			string destPath = Path.Combine(this.ExceptionLogPath, string.Format("ExceptionInfo_{0}.txt", ExeNameWithoutExtension));

			// The header and exception text are appended outside the wrapped sections that follow.
			var textToWrite = new StringBuilder();
			textToWrite.AppendLine(string.Format("An exception occured in {0}, {1} at {2:G}:", this.ExeName, Application.ProductVersion, DateTime.Now));
			textToWrite.AppendLine(ex.ToString());

			// Add stack trace
			OnError.ResumeNext(() =>
			{
				textToWrite.AppendLine();
				textToWrite.AppendLine("--- Stack Trace ---");
				// This is the stack at the time of the dump, not the exception's stack, which
				// ex.ToString() already contains.
				textToWrite.AppendLine(Environment.StackTrace);
			});
			
			// System Info
			OnError.ResumeNext(() =>
				{
				textToWrite.AppendLine();
				textToWrite.AppendLine("--- System Information ---");
				textToWrite.Append("  OS Version: ");
				textToWrite.AppendLine(Environment.OSVersion.VersionString);
				textToWrite.Append("  Processor Count: ");
				textToWrite.AppendLine(Environment.ProcessorCount.ToString("N0"));
				textToWrite.Append("  Working Set (Bytes): ");
				textToWrite.AppendLine(Environment.WorkingSet.ToString("N0"));
				textToWrite.Append("  User Interactive: ");
				textToWrite.AppendLine(Environment.UserInteractive.ToString());
			});

			// Loaded Assemblies
			OnError.ResumeNext(() =>
			{
				textToWrite.AppendLine();
				textToWrite.AppendLine("--- Loaded Assemblies ---");

				// Sorted by full name, so dumps from different runs line up for comparison.
				foreach (var a in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a.FullName))
				{
					textToWrite.Append("  ");
					textToWrite.AppendLine(a.ToString());
				}
			});

			// Environment Variables
			OnError.ResumeNext(() =>
			{
				try
				{
					textToWrite.AppendLine();
					textToWrite.AppendLine("--- Environment Variables ---");

					// Keys are upper-cased but not scrubbed; only values pass through RemovePii.
					// Any error is written into the dump in place of the remaining variables.
					foreach (System.Collections.DictionaryEntry de in Environment.GetEnvironmentVariables().Cast<System.Collections.DictionaryEntry>().OrderBy(x => x.Key))
					{
						textToWrite.Append("  ");
						textToWrite.AppendLine(string.Format("{0} = {1}", de.Key.ToString().ToUpper(), RemovePii(de.Value.ToString())));
					}
				}
				catch (Exception e)
				{
					textToWrite.AppendLine("ERROR in ENVVARS: " + e.ToString());
				}
			});

			// Write TraceLog if available
			if (!string.IsNullOrEmpty(traceLog))
			{
				textToWrite.AppendLine();
				textToWrite.AppendLine("--- Trace Log ---");
				textToWrite.AppendLine(traceLog);
			}

			// Overwrites the previous dump for this exe name. For an original file name of
			// Tool.exe, the path is <temp>\ExceptionInfo_Tool.txt.
			File.WriteAllText(destPath, textToWrite.ToString());
			Console.WriteLine("Error log written to: " + destPath);
		}

		/// <summary>
		/// Replaces the user, domain and machine names with tokens. If two of them are equal, the
		/// later entry wins: a user and a machine both named BUILD become &lt;MACHINE&gt;. A name
		/// is replaced only if it first appears in exact case; the replacement itself requests a
		/// case-insensitive match.
		/// </summary>
		private string RemovePii(string value)
		{
			// Both null and empty input become an empty string.
			if (string.IsNullOrEmpty(value))
				return string.Empty;

			Dictionary<string,string> tokenMap = new Dictionary<string, string>();

			// Add substitutions for user, domain and machine names
			if (!string.IsNullOrEmpty(Environment.UserName))
				tokenMap[Environment.UserName] = "<USER>";
			if (!string.IsNullOrEmpty(Environment.UserDomainName))
				tokenMap[Environment.UserDomainName] = "<DOMAIN>";
			if (!string.IsNullOrEmpty(Environment.MachineName))
				tokenMap[Environment.MachineName] = "<MACHINE>";

			// Iterate through all the user-supplied text and substitute diagnostics tokens
			foreach (var kvp in tokenMap)
			{
				if (value.Contains(kvp.Key))
					value = value.Replace(kvp.Key, kvp.Value, StringComparison.CurrentCultureIgnoreCase);
			}

			return value;
		}
	}


}
