/*
 * Records a build that ran elsewhere as a build on a TFS server. OnExecute reads the parsed
 * arguments, turns the comma-separated changeset and work item lists into ID arrays, connects to
 * the collection and times AddBuild. AddBuild gets or creates the definition through
 * GetDefinition, which calls GetBuildController so the definition has a controller. It then
 * creates a manual build, attaches a project node with counts, links, changesets and work items,
 * saves the node and only then finalizes the status.
 */
using BaseLibrary;
using Microsoft.TeamFoundation.Build.Client;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using System;
using System.Diagnostics.CodeAnalysis;
using TFS.Tools.Core;

namespace TfsCreateBuild
{
	/// <summary>
	/// Main class for TfsCreateBuild executable.
	/// </summary>
	class Program : ExtendedClientBase<TfsCreateBuildArgs>
	{
		public Program()
		{
			// Appended to the help text so users see the build-definition permission this tool
			// needs.
			this.AdditionalHelpText +=
				"Required permissions:" + Environment.NewLine +
				"  \"update build information\" (build definition-level)";
		}

		protected override ConsoleLibrary.ExitCodes OnExecute()
		{
			// parse input:
			//
			Uri collectionURI = this.Arguments.CollectionURL;
			string projectName = this.Arguments.TeamProject;
			string buildDefinition = this.Arguments.BuildDefinition;
			string buildNumber = this.Arguments.BuildNumber;
			string buildStatus = this.Arguments.BuildStatus;
			string flavor = this.Arguments.Flavor;
			string platform = this.Arguments.Platform;
			string target = this.Arguments.Target;
			string localPath = this.Arguments.LocalPath;
			string serverPath = this.Arguments.ServerPath;
			int compileErrors = this.Arguments.CompileErrors;
			int compileWarnings = this.Arguments.CompileWarnings;
			int analysisErrors = this.Arguments.AnalysisErrors;
			int analysisWarnings = this.Arguments.AnalysisWarnings;
			string dropLocation = this.Arguments.DropLocation;
			string buildLog = this.Arguments.BuildLog; // null if not specified

			int[] associatedChangesetIDs = null;
			// A null array means no association. "11, 12, 13" splits into three parts and
			// int.Parse accepts the surrounding spaces, but an empty part, as in "11,,12", throws
			// FormatException before any server call.
			if (!string.IsNullOrEmpty(Arguments.AssociatedChangesets))
			{
				associatedChangesetIDs =
				Array.ConvertAll(Arguments.AssociatedChangesets.Split(','), int.Parse);
			}

			int[] associatedWorkitemIDs = null;
			if (!string.IsNullOrEmpty(Arguments.AssociatedWorkItems))
			{
				associatedWorkitemIDs =
				Array.ConvertAll(Arguments.AssociatedWorkItems.Split(','), int.Parse);
			}

			// add build
			//
			using (TfsTeamProjectCollection collection = this.ConnectToTfsCollection(collectionURI))
			{
				this.WriteLine();
				this.Write("Creating build... ");
				// The stopwatch covers only AddBuild and not the connection, so the reported time
				// is just the work of creating the build on the server.
				var sw = new System.Diagnostics.Stopwatch();
				sw.Start();

				AddBuild(collection, projectName, buildDefinition, buildNumber, buildStatus, flavor, platform, target, localPath, serverPath, compileErrors, compileWarnings, analysisErrors, analysisWarnings, associatedChangesetIDs, associatedWorkitemIDs, dropLocation, buildLog);

				sw.Stop();
				this.WriteLine("done");
				this.WriteLine();

				this.WriteLine(ConsoleColor.Green, "Build \"{0}\" was created. Time elapsed: {1}.", buildNumber, sw.Elapsed);

				// Analytics
				Analytics.TrackValue(ExeNameWithoutExtension + ".TimeElapsedMinutes", Convert.ToInt64(sw.Elapsed.TotalMinutes));
			}

			this.WriteLine();
			return ConsoleLibrary.ExitCodes.Success;
		}

		private static void AddBuild(TfsTeamProjectCollection collection, string project, string buildDefinition, string buildNumber, string buildStatus, string flavor, string platform, string target, string localPath, string serverPath, int compileErrors, int compileWarnings, int analysisErrors, int analysisWarnings, int[] associatedChangesetIDs, int[] associatedWorkitemIDs, string dropLocation, string buildLog)
		{
			IBuildServer buildServer = (IBuildServer)collection.GetService(typeof(IBuildServer));

			// GetDefinition returns a saved definition that has a controller, and
			// CreateManualBuild then creates the build record under the given build number.
			IBuildDetail build = GetDefinition(buildServer, project, buildDefinition, dropLocation).CreateManualBuild(buildNumber);

			// Both time arguments are DateTime.Now, so the node records the moment of this call,
			// not the real build's duration.
			IBuildProjectNode buildProjectNode =
	InformationNodeConverters.AddBuildProjectNode(
		build.Information,
		DateTime.Now,
		flavor,
		localPath,
		platform,
		serverPath,
		DateTime.Now,
		target
		);

			buildProjectNode.CompilationErrors = compileErrors;
			buildProjectNode.CompilationWarnings = compileWarnings;
			buildProjectNode.StaticAnalysisErrors = analysisErrors;
			buildProjectNode.StaticAnalysisWarnings = analysisWarnings;

			if (associatedChangesetIDs != null)
			{
				// Each ID costs one server call, and GetChangeset is told to skip both the
				// per-file changes and the download info.
				VersionControlServer versionControl = collection.GetService<VersionControlServer>();

				// add associated changes
				var associatedChangesets = new System.Collections.Generic.List<Changeset>();

				foreach (var id in associatedChangesetIDs)
				{
					associatedChangesets.Add(versionControl.GetChangeset(id, false, false));
				}

				// The links go under the project node's children, so they sit with this project's
				// build information.
				InformationNodeConverters.AddAssociatedChangesets(buildProjectNode.Node.Children, associatedChangesets.ToArray());
			}

			if (associatedWorkitemIDs != null)
			{
				WorkItemStore workItemStore = collection.GetService<WorkItemStore>();

				// add associated work items
				var associatedWorkItems = new System.Collections.Generic.List<WorkItem>();

				foreach (var id in associatedWorkitemIDs)
				{
					associatedWorkItems.Add(workItemStore.GetWorkItem(id));
				}

				InformationNodeConverters.AddAssociatedWorkItems(buildProjectNode.Node.Children, associatedWorkItems.ToArray());
			}

			if (!String.IsNullOrEmpty(buildLog))
			{
				// new Uri accepts an absolute path such as \\server\build.log as a file URI, but a
				// relative path throws UriFormatException.
				InformationNodeConverters.AddExternalLink(buildProjectNode.Node.Children, "Build Log", new Uri(buildLog));
			}

			// The node is saved before FinalizeStatus, so the counts and links are stored by the
			// time the build is marked finished.
			buildProjectNode.Save();

			// Enum.Parse is case-sensitive here, so Status must spell a BuildStatus member
			// exactly, e.g. Succeeded. Anything else throws ArgumentException after the node is
			// already saved.
			build.FinalizeStatus((BuildStatus)Enum.Parse(typeof(BuildStatus), buildStatus));
		}

		private static IBuildDefinition GetDefinition(IBuildServer buildServer, string teamProject, string definitionName, string dropLocation)
		{
			IBuildDefinition retVal;
			try
			{
				// An existing definition is reused. If it has no controller, one is fetched or
				// created and saved onto it.
				retVal = buildServer.GetBuildDefinition(teamProject, definitionName);

				if (retVal.BuildController == null)
				{
					//there must be controller, fake it
					var controller = GetBuildController(buildServer, "BuildAgent", "TfsCreateBuild Controller", "Fake Controller for TfsCreateBuild");
					retVal.BuildController = controller;
					retVal.Save();
				}
				
				return retVal;
			}
			catch (BuildDefinitionNotFoundException)
			{
				// definition doesn't exist, so create it
			}

			//use existing controller to create definition - will not be used at build time
			var controllerForDefinition = GetBuildController(buildServer, "BuildAgent", "TfsCreateBuild Controller", "Fake Controller for TfsCreateBuild");

			// Only the first process template of the Default type is used. If there is none, the
			// method stops with an ApplicationException.
			var templates = buildServer.QueryProcessTemplates(teamProject, new[] { ProcessTemplateType.Default });
			if (templates.Length == 0)
				throw new ApplicationException("Error: There is no default build process template defined for the team project.");
			var defaultTemplate = templates[0];

			// Set up the build definition
			retVal = buildServer.CreateBuildDefinition(teamProject);
			retVal.Name = definitionName;
			// With continuous integration off and the queue disabled, the server neither triggers
			// nor queues builds from this definition.
			retVal.ContinuousIntegrationType = ContinuousIntegrationType.None;
			retVal.BuildController = controllerForDefinition;
			retVal.DefaultDropLocation = dropLocation;
			retVal.Description = "Build definition used to create builds using TfsCreateBuild.exe";
			retVal.QueueStatus = DefinitionQueueStatus.Disabled;
			retVal.Workspace.AddMapping("$/", @"c:\TfsCreateBuild", WorkspaceMappingType.Map);
			retVal.Process = defaultTemplate;

			// Save our changes to the build definition
			retVal.Save();
			return retVal;
		}

		private static IBuildController GetBuildController(IBuildServer buildServer, string machineName, string controllerName, string controllerDescription)
		{
			IBuildServiceHost host;
			try
			{
				// Looks up the service host by machine name. If none exists, it registers a new
				// one at the fixed URI and saves it at once.
				host = buildServer.GetBuildServiceHost(machineName);
			}
			catch (BuildServiceHostNotFoundException)
			{
				host = buildServer.CreateBuildServiceHost(machineName, new Uri("http://noservice:8888/"));
				host.Save();
			}

			IBuildController controller;
			try
			{
				// An existing controller with that name is attached to the host and the host is
				// saved. If the name is unknown, a new controller with the description is created
				// on the host instead.
				host.SetBuildController(buildServer.GetBuildController(controllerName));
				host.Save();
				controller = host.Controller;
			}
			catch (BuildControllerNotFoundException)
			{
				controller = host.CreateBuildController(controllerName);
				controller.Description = controllerDescription;
				controller.Save();
			}

			return controller;
		}

		/// <summary>
		/// Main entry point for application.
		/// </summary>
		/// <param name="args">Command-line arguments.</param>
		static void Main(string[] args)
		{
			new Program().Run();
		}
	}
}
