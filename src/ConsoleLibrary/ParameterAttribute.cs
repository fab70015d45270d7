using System;

namespace ConsoleLibrary
{
	/// <summary>
	/// Marks a public field of an arguments class as a command-line parameter, given as
	/// /name:value or -name:value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ParameterAttribute : Attribute
	{
		public ParameterAttribute(string description)
		{
			Description = description;
		}

		public string Description { get; }

		/// <summary>
		/// The name on the command line; the field's name when not set.
		/// </summary>
		public string ParameterName { get; set; }

		public string ValueName { get; set; }

		public bool Required { get; set; }

		public string ExampleUsage { get; set; }
	}
}
