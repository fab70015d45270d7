// Stand-in for a Team Foundation Server build server: definitions, builds, service hosts and
// controllers are elements of the collection file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.TeamFoundation.Client;

namespace Microsoft.TeamFoundation.Build.Client
{
	internal class BuildServer : IBuildServer
	{
		private readonly TfsTeamProjectCollection collection;

		internal BuildServer(TfsTeamProjectCollection collection) { this.collection = collection; }

		internal static IEnumerable<XElement> Named(IEnumerable<XElement> elements, string name)
		{
			return elements.Where(e => (string)e.Attribute("Name") == name);
		}

		private IEnumerable<XElement> Project(string teamProject)
		{
			return Named(collection.Root.Elements("TeamProject"), teamProject);
		}

		public IBuildDefinition GetBuildDefinition(string teamProject, string name)
		{
			var element = Named(Project(teamProject).Elements("BuildDefinition"), name).FirstOrDefault();
			if (element == null)
				throw new BuildDefinitionNotFoundException(string.Format("Build definition {0} was not found in team project {1}.", name, teamProject));
			return new BuildDefinition(collection, element.Parent, element);
		}

		public IBuildDefinition CreateBuildDefinition(string teamProject)
		{
			return new BuildDefinition(collection, Project(teamProject).First(), new XElement("BuildDefinition"));
		}

		public IProcessTemplate[] QueryProcessTemplates(string teamProject, ProcessTemplateType[] types)
		{
			return Project(teamProject).Elements("ProcessTemplate")
				.Where(e => types.Any(t => t.ToString() == (string)e.Attribute("TemplateType")))
				.Select(e => new ProcessTemplate((string)e.Attribute("ServerPath"))).ToArray();
		}

		public IBuildServiceHost GetBuildServiceHost(string name)
		{
			var element = Named(collection.Root.Elements("BuildServiceHost"), name).FirstOrDefault();
			if (element == null)
				throw new BuildServiceHostNotFoundException(string.Format("Build service host {0} was not found.", name));
			return new BuildServiceHost(collection, element);
		}

		public IBuildServiceHost CreateBuildServiceHost(string name, Uri baseUrl)
		{
			return new BuildServiceHost(collection, new XElement("BuildServiceHost", new XAttribute("Name", name), new XAttribute("BaseUrl", baseUrl)));
		}

		public IBuildController GetBuildController(string name)
		{
			var controller = FindController(collection, name);
			if (controller == null)
				throw new BuildControllerNotFoundException(string.Format("Build controller {0} was not found.", name));
			return controller;
		}

		internal static IBuildController FindController(TfsTeamProjectCollection collection, string name)
		{
			var element = Named(collection.Root.Elements("BuildServiceHost").Elements("BuildController"), name).FirstOrDefault();
			return element == null ? null : new BuildController(collection, element, element.Parent);
		}
	}

	internal class ProcessTemplate : IProcessTemplate
	{
		internal ProcessTemplate(string serverPath) { ServerPath = serverPath; }

		public string ServerPath { get; }
	}

	internal class BuildDefinition : XmlItem, IBuildDefinition, IWorkspaceTemplate
	{
		private readonly XElement project;

		internal BuildDefinition(TfsTeamProjectCollection collection, XElement project, XElement element) : base(collection, element) { this.project = project; }

		public string Name { get { return Get("Name"); } set { Set("Name", value); } }
		public string Description { get { return Get("Description"); } set { Set("Description", value); } }
		/// <summary>
		/// Here, reading this property or QueueStatus before it is set throws, because Enum.Parse
		/// gets null; a new definition in the client library already has values for both.
		/// </summary>
		public ContinuousIntegrationType ContinuousIntegrationType { get { return Get<ContinuousIntegrationType>("ContinuousIntegrationType"); } set { Set("ContinuousIntegrationType", value); } }
		public DefinitionQueueStatus QueueStatus { get { return Get<DefinitionQueueStatus>("QueueStatus"); } set { Set("QueueStatus", value); } }
		public string DefaultDropLocation { get { return Get("DefaultDropLocation"); } set { Set("DefaultDropLocation", value); } }

		/// <summary>
		/// The definition keeps its controller's name; null when it has none or that controller is gone.
		/// </summary>
		public IBuildController BuildController
		{
			get { return BuildServer.FindController(Collection, Get("Controller")); }
			set { Set("Controller", value == null ? null : value.Name); }
		}

		public IProcessTemplate Process
		{
			get { return new ProcessTemplate(Get("ProcessTemplate")); }
			set { Set("ProcessTemplate", value.ServerPath); }
		}

		public IWorkspaceTemplate Workspace { get { return this; } }

		public void AddMapping(string serverItem, string localItem, WorkspaceMappingType mappingType)
		{
			Element.Add(new XElement("Mapping", new XAttribute("ServerItem", serverItem), new XAttribute("LocalItem", localItem), new XAttribute("MappingType", mappingType)));
		}

		public void Save() { SaveUnder(project); }

		/// <summary>
		/// Stores a new build of this definition, in progress.
		/// </summary>
		public IBuildDetail CreateManualBuild(string buildNumber)
		{
			var build = new BuildDetail(Collection, new XElement("Build", new XAttribute("BuildNumber", buildNumber), new XAttribute("Status", BuildStatus.InProgress), new XAttribute("StartTime", DateTime.Now)));
			build.Save(Element);
			return build;
		}
	}

	internal class BuildDetail : XmlItem, IBuildDetail, IBuildInformation
	{
		internal BuildDetail(TfsTeamProjectCollection collection, XElement element) : base(collection, element) { }

		public IBuildInformation Information { get { return this; } }

		internal void Save(XElement definition) { SaveUnder(definition); }

		public void FinalizeStatus(BuildStatus status)
		{
			Set("Status", status);
			Set("FinishTime", DateTime.Now);
			Collection.Save();
		}
	}

	internal class BuildProjectNode : XmlItem, IBuildProjectNode, IBuildInformationNode, IBuildInformation
	{
		internal BuildProjectNode(TfsTeamProjectCollection collection, XElement element) : base(collection, element) { }

		public int CompilationErrors { get; set; }
		public int CompilationWarnings { get; set; }
		public int StaticAnalysisErrors { get; set; }
		public int StaticAnalysisWarnings { get; set; }

		public IBuildInformationNode Node { get { return this; } }

		public IBuildInformation Children { get { return this; } }

		public void Save()
		{
			Set("CompilationErrors", CompilationErrors);
			Set("CompilationWarnings", CompilationWarnings);
			Set("StaticAnalysisErrors", StaticAnalysisErrors);
			Set("StaticAnalysisWarnings", StaticAnalysisWarnings);
			Collection.Save();
		}
	}

	internal class BuildServiceHost : XmlItem, IBuildServiceHost
	{
		internal BuildServiceHost(TfsTeamProjectCollection collection, XElement element) : base(collection, element) { }

		public IBuildController Controller
		{
			get
			{
				var element = Element.Element("BuildController");
				return element == null ? null : new BuildController(Collection, element, Element);
			}
		}

		/// <summary>
		/// Moves the controller under this host, first, so that Controller gives it back.
		/// </summary>
		public void SetBuildController(IBuildController controller)
		{
			var element = ((BuildController)controller).Element;
			element.Remove();
			Element.AddFirst(element);
		}

		public IBuildController CreateBuildController(string name)
		{
			return new BuildController(Collection, new XElement("BuildController", new XAttribute("Name", name)), Element);
		}

		public void Save() { SaveUnder(Collection.Root); }
	}

	internal class BuildController : XmlItem, IBuildController
	{
		private readonly XElement host;

		internal BuildController(TfsTeamProjectCollection collection, XElement element, XElement host) : base(collection, element) { this.host = host; }

		public string Name { get { return Get("Name"); } }
		public string Description { get { return Get("Description"); } set { Set("Description", value); } }

		public void Save() { SaveUnder(host); }
	}
}
