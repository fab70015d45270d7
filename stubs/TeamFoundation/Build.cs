// Stand-in for the Team Foundation Server build client: the types that TfsCreateBuild uses, with
// the members it calls. BuildServer.cs keeps them in the collection file.
using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Microsoft.TeamFoundation.Build.Client
{
	public interface IBuildServer
	{
		IBuildDefinition GetBuildDefinition(string teamProject, string name);
		IBuildDefinition CreateBuildDefinition(string teamProject);
		IProcessTemplate[] QueryProcessTemplates(string teamProject, ProcessTemplateType[] types);
		IBuildServiceHost GetBuildServiceHost(string name);
		IBuildServiceHost CreateBuildServiceHost(string name, Uri baseUrl);
		IBuildController GetBuildController(string name);
	}

	public interface IBuildDefinition
	{
		string Name { get; set; }
		string Description { get; set; }
		ContinuousIntegrationType ContinuousIntegrationType { get; set; }
		DefinitionQueueStatus QueueStatus { get; set; }
		string DefaultDropLocation { get; set; }
		IBuildController BuildController { get; set; }
		IProcessTemplate Process { get; set; }
		IWorkspaceTemplate Workspace { get; }
		void Save();
		IBuildDetail CreateManualBuild(string buildNumber);
	}

	public interface IWorkspaceTemplate
	{
		void AddMapping(string serverItem, string localItem, WorkspaceMappingType mappingType);
	}

	public interface IProcessTemplate
	{
		string ServerPath { get; }
	}

	public interface IBuildServiceHost
	{
		IBuildController Controller { get; }
		void SetBuildController(IBuildController controller);
		IBuildController CreateBuildController(string name);
		void Save();
	}

	public interface IBuildController
	{
		string Name { get; }
		string Description { get; set; }
		void Save();
	}

	public interface IBuildDetail
	{
		IBuildInformation Information { get; }
		void FinalizeStatus(BuildStatus status);
	}

	public interface IBuildInformation { }

	public interface IBuildInformationNode
	{
		IBuildInformation Children { get; }
	}

	public interface IBuildProjectNode
	{
		int CompilationErrors { get; set; }
		int CompilationWarnings { get; set; }
		int StaticAnalysisErrors { get; set; }
		int StaticAnalysisWarnings { get; set; }
		IBuildInformationNode Node { get; }
		void Save();
	}

	/// <summary>
	/// These are plain static methods here, while the client library declares them as extension
	/// methods of IBuildInformation.
	/// </summary>
	public static class InformationNodeConverters
	{
		/// <summary>
		/// Adds the project node and stores it at once; its counts and the nodes under it are
		/// stored when the node is saved.
		/// </summary>
		public static IBuildProjectNode AddBuildProjectNode(IBuildInformation information, DateTime finishTime, string flavor, string localPath, string platform, string serverPath, DateTime startTime, string target)
		{
			var parent = (XmlItem)information;
			var element = new XElement("BuildProjectNode", new XAttribute("Flavor", flavor), new XAttribute("LocalPath", localPath), new XAttribute("Platform", platform),
				new XAttribute("ServerPath", serverPath), new XAttribute("Target", target), new XAttribute("StartTime", startTime), new XAttribute("FinishTime", finishTime));
			parent.Element.Add(element);
			parent.Collection.Save();
			return new BuildProjectNode(parent.Collection, element);
		}

		public static void AddAssociatedChangesets(IBuildInformation information, Changeset[] changesets)
		{
			((XmlItem)information).Element.Add(changesets.Select(c => new XElement("AssociatedChangeset",
				new XAttribute("Id", c.ChangesetId), new XAttribute("Owner", c.Owner ?? ""), new XAttribute("Comment", c.Comment ?? ""))));
		}

		public static void AddAssociatedWorkItems(IBuildInformation information, WorkItem[] workItems)
		{
			((XmlItem)information).Element.Add(workItems.Select(w => new XElement("AssociatedWorkItem", new XAttribute("Id", w.Id), new XAttribute("Title", w.Title ?? ""))));
		}

		public static void AddExternalLink(IBuildInformation information, string displayText, Uri url)
		{
			((XmlItem)information).Element.Add(new XElement("ExternalLink", new XAttribute("DisplayText", displayText), new XAttribute("Url", url)));
		}
	}

	/// <summary>
	/// Values here run from 0 to 4; the client library's values are bit flags and also include
	/// None, NotStarted and All.
	/// </summary>
	public enum BuildStatus { InProgress, Succeeded, PartiallySucceeded, Failed, Stopped }

	/// <summary>
	/// Only None exists here; the client library also has Individual, Batch and Schedule, among
	/// others.
	/// </summary>
	public enum ContinuousIntegrationType { None }

	/// <summary>
	/// Only Disabled exists here; the client library also has Enabled and Paused.
	/// </summary>
	public enum DefinitionQueueStatus { Disabled }

	public enum ProcessTemplateType { Default }

	/// <summary>
	/// Only Map exists here; the client library also has Cloak.
	/// </summary>
	public enum WorkspaceMappingType { Map }

	public class BuildDefinitionNotFoundException : Exception
	{
		public BuildDefinitionNotFoundException(string message) : base(message) { }
	}

	public class BuildServiceHostNotFoundException : Exception
	{
		public BuildServiceHostNotFoundException(string message) : base(message) { }
	}

	public class BuildControllerNotFoundException : Exception
	{
		public BuildControllerNotFoundException(string message) : base(message) { }
	}
}
