/*
 * Declares the command-line options read by Program.OnExecute. Each public field carries a
 * ConsoleLibrary.Parameter attribute with its help text, and the field initializers give the
 * values used when an optional option is left out. The collection URL and team project options are
 * inherited from TfsProjectRequiredArgumentsBase.
 */
using System;
using System.Collections.Generic;
using TFS.Tools.Core;

namespace TfsCreateBuild
{
	/// <summary>
	/// Defines the list of parameters used by this application.
	/// </summary>
	public class TfsCreateBuildArgs : TfsProjectRequiredArgumentsBase
	{
		[ConsoleLibrary.Parameter("Name of the build definition.", ValueName = "<name>", Required = true)]
		public string BuildDefinition;

		[ConsoleLibrary.Parameter("Build Number to be used for the new build.", ValueName = "<name>", Required = true)]
		public string BuildNumber;

		/// <summary>
		/// The four count options default to 0 and go straight into the project node's error and
		/// warning counts.
		/// </summary>
		[ConsoleLibrary.Parameter("Number of compilation errors.", ValueName = "#", Required = false)]
		public int CompileErrors = 0;

		[ConsoleLibrary.Parameter("Number of compilation warnings.", ValueName = "#", Required = false)]
		public int CompileWarnings = 0;

		[ConsoleLibrary.Parameter("Number of static code analysis errors.", ValueName = "#", Required = false)]
		public int AnalysisErrors = 0;

		[ConsoleLibrary.Parameter("Number of static code analysis warnings.", ValueName = "#", Required = false)]
		public int AnalysisWarnings = 0;

		/// <summary>
		/// Kept as raw text. OnExecute splits it on commas and parses each part as an integer ID,
		/// and the same applies to WorkItems.
		/// </summary>
		[ConsoleLibrary.Parameter("List of IDs of changesets to associate with the build", ParameterName = "Changesets", ValueName = "<n,n,n>", Required = false, ExampleUsage = "(e.g. 11, 12, 13)")]
		public string AssociatedChangesets;

		[ConsoleLibrary.Parameter("List of IDs of work items to associate with the build", ParameterName = "WorkItems", ValueName = "<n,n,n>", Required = false, ExampleUsage = "(e.g. 201, 202, 203)")]
		public string AssociatedWorkItems;

		/// <summary>
		/// When set, this is passed to new Uri, so it must be an absolute path or URI.
		/// </summary>
		[ConsoleLibrary.Parameter("Location of build log file.", ValueName = "<path>", Required = false, ExampleUsage = "(e.g. \\\\server\\build.log)")]
		public string BuildLog;

		/// <summary>
		/// Parsed with Enum.Parse into BuildStatus, so the value must match a member name exactly,
		/// including case.
		/// </summary>
		[ConsoleLibrary.Parameter("Status of the build.", ParameterName = "Status", ValueName = "<value>", Required = false, ExampleUsage = "(Succeeded, Failed, Stopped, PartiallySucceeded)")]
		public string BuildStatus = "Succeeded";

		/// <summary>
		/// Flavor, Platform, Target, LocalPath and ServerPath are passed unchanged into the build
		/// project node.
		/// </summary>
		[ConsoleLibrary.Parameter("Flavor of the build.", ValueName = "<name>", Required = false, ExampleUsage = "(default: Debug)")]
		public string Flavor = "Debug";

		[ConsoleLibrary.Parameter("Platform of the build (to track test results against)", ValueName = "<name>", Required = false, ExampleUsage = "(default: x86)")]
		public string Platform = "x86";

		[ConsoleLibrary.Parameter("Target of the build (shown on build report).", ValueName = "<name>", Required = false, ExampleUsage = "(default: default)")]
		public string Target = "default";

		[ConsoleLibrary.Parameter("Local path of solution file.", ValueName = "<path>", Required = false, ExampleUsage = "(default: Solution.sln)")]
		public string LocalPath = "Solution.sln";

		[ConsoleLibrary.Parameter("Version Control path for solution file.", ValueName = "<path>", Required = false, ExampleUsage = @"(default: $/teamproject/main/sources/solution.sln)")]
		public string ServerPath = @"$/teamproject/main/sources/solution.sln";

		/// <summary>
		/// Used only when GetDefinition creates a new definition, as its default drop location. An
		/// existing definition keeps its own.
		/// </summary>
		[ConsoleLibrary.Parameter("Location where builds are dropped.", ValueName = "<path>", Required = false)]
		public string DropLocation = @"\\SomeServer\drops\";
	}
}
