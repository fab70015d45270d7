using System;

namespace TFS.Tools.Core
{
	/// <summary>
	/// The parameters of every tool that works on one team project of a collection.
	/// </summary>
	public class TfsProjectRequiredArgumentsBase
	{
		[ConsoleLibrary.Parameter("URL of the Team Project Collection.", ParameterName = "Collection", ValueName = "<url>", Required = true, ExampleUsage = "(e.g. http://server:8080/tfs/DefaultCollection)")]
		public Uri CollectionURL;

		[ConsoleLibrary.Parameter("Name of the target Team project.", ValueName = "<name>", Required = true)]
		public string TeamProject;
	}
}
