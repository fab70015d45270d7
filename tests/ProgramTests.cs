/*
 * These tests run TfsCreateBuild.exe as a separate process against an XML collection file and then
 * check its exit code, its console text and the file it leaves behind. The constructor writes a
 * small collection into a new temporary folder. Run starts the program against that collection,
 * under mono when the tests run on Mono, and gathers the exit code and both output streams. Each
 * test then reloads the XML and checks the elements the run should have added, or the ones it
 * should have left alone. Dispose deletes the folder afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BaseLibrary;
using Xunit;

namespace TfsCreateBuild.Tests
{
	/// <summary>
	/// Runs TfsCreateBuild.exe as its users do, on a collection file of the test's own.
	/// </summary>
	public class ProgramTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so every test gets its own GUID-named folder
		/// and its own copy of the collection.
		/// </summary>
		private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

		private string CollectionPath { get { return Path.Combine(folder, "collection.xml"); } }

		private string CollectionArgument { get { return "/collection:" + new Uri(CollectionPath); } }

		public ProgramTests()
		{
			// Demo has a default process template and a definition "Old" with no Controller
			// attribute. Bare has no template. Changeset 11 and work item 201 are the only ones
			// that exist.
			File.WriteAllText(CollectionPath, @"<Collection>
  <TeamProject Name=""Demo"">
    <ProcessTemplate ServerPath=""$/Demo/Default.xaml"" TemplateType=""Default"" />
    <BuildDefinition Name=""Old"" ContinuousIntegrationType=""None"" QueueStatus=""Disabled"" />
  </TeamProject>
  <TeamProject Name=""Bare"" />
  <Changeset Id=""11"" Owner=""alice"" Comment=""First"" />
  <WorkItem Id=""201"" Title=""Item"" />
</Collection>");
		}

		public void Dispose()
		{
			// The delete is recursive, so it also removes any files the program wrote into the
			// folder.
			Directory.Delete(folder, true);
		}

		private CommandLineResult Run(params string[] args)
		{
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TfsCreateBuild.exe");
			bool mono = Type.GetType("Mono.Runtime") != null;
			// Each argument is wrapped in double quotes, so values with spaces arrive as a single
			// argument.
			string arguments = string.Join(" ", args.Select(a => "\"" + a + "\""));
			var info = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + arguments : arguments)
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true
			};
			// TMPDIR points at the test folder, where the failure test looks for the exception
			// report.
			info.EnvironmentVariables["TMPDIR"] = folder;
			using (var process = Process.Start(info))
			{
				// Stderr is read asynchronously while stdout is read synchronously. If the child
				// filled one unread pipe while the test waited on the other, both would block.
				var error = process.StandardError.ReadToEndAsync();
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return new CommandLineResult { ExitCode = process.ExitCode, Output = output, Error = error.Result };
			}
		}

		private static string Attribute(XElement element, string name)
		{
			// Casting an XAttribute to string gives null when the attribute is missing, so the
			// asserts compare against null instead of throwing.
			return (string)element.Attribute(name);
		}

		[Fact]
		public void RecordsABuildAndReusesTheDefinition()
		{
			var result = Run(CollectionArgument, "/teamproject:Demo", "/builddefinition:Nightly", "/buildnumber:N1", "/status:Failed", "/flavor:Release", "/platform:x64",
				"/changesets:11", "/workitems:201", "/buildlog:http://logs/n1.log", "/compileerrors:2", "/analysiswarnings:3", "/droplocation:/srv/drops/nightly");
			// The result's text is the failure message, so a failing assert shows what the program
			// printed.
			Assert.True(result.ExitCode == 0, result.ToString());
			Assert.Contains("Build \"N1\" was created.", result.Output);

			var root = XElement.Load(CollectionPath);
			var definition = root.Descendants("BuildDefinition").Single(d => Attribute(d, "Name") == "Nightly");
			Assert.Equal("None", Attribute(definition, "ContinuousIntegrationType"));
			Assert.Equal("Disabled", Attribute(definition, "QueueStatus"));
			Assert.Equal("/srv/drops/nightly", Attribute(definition, "DefaultDropLocation"));
			Assert.Equal("$/", Attribute(definition.Element("Mapping"), "ServerItem"));
			var build = definition.Element("Build");
			Assert.Equal("N1", Attribute(build, "BuildNumber"));
			Assert.Equal("Failed", Attribute(build, "Status"));
			var node = build.Element("BuildProjectNode");
			Assert.Equal("Release", Attribute(node, "Flavor"));
			Assert.Equal("x64", Attribute(node, "Platform"));
			Assert.Equal("2", Attribute(node, "CompilationErrors"));
			Assert.Equal("3", Attribute(node, "StaticAnalysisWarnings"));
			Assert.Equal("11", Attribute(node.Element("AssociatedChangeset"), "Id"));
			Assert.Equal("201", Attribute(node.Element("AssociatedWorkItem"), "Id"));
			Assert.Equal("http://logs/n1.log", Attribute(node.Element("ExternalLink"), "Url"));

			// A second run on the same definition must add build N2 next to N1. It must not create
			// a second service host or controller.
			result = Run(CollectionArgument, "/teamproject:Demo", "/builddefinition:Nightly", "/buildnumber:N2");
			Assert.True(result.ExitCode == 0, result.ToString());
			root = XElement.Load(CollectionPath);
			Assert.Single(root.Elements("BuildServiceHost"));
			Assert.Single(root.Descendants("BuildController"));
			Assert.Equal(new[] { "N1", "N2" }, root.Descendants("BuildDefinition").Single(d => Attribute(d, "Name") == "Nightly").Elements("Build").Select(b => Attribute(b, "BuildNumber")));
		}

		[Fact]
		public void HelpListsTheParametersAndPermissions()
		{
			var result = Run("/?");
			Assert.Equal(0, result.ExitCode);
			Assert.Contains("/BuildDefinition:<name>      Name of the build definition. (required)", result.Output);
			Assert.Contains("/Changesets:<n,n,n>", result.Output);
			Assert.Contains("Required permissions:", result.Output);
		}

		[Fact]
		public void AMissingRequiredParameterChangesNothing()
		{
			string before = File.ReadAllText(CollectionPath);
			var result = Run(CollectionArgument, "/teamproject:Demo", "/builddefinition:Nightly");
			Assert.NotEqual(0, result.ExitCode);
			Assert.Contains("BuildNumber", result.Error);
			Assert.Contains("Usage:", result.Output);
			// The collection must be byte-for-byte unchanged after the failed run.
			Assert.Equal(before, File.ReadAllText(CollectionPath));
		}

		[Fact]
		public void AnEmptyChangesetEntryFailsBeforeTheCollectionIsOpened()
		{
			// The collection file does not exist, so a FormatException here shows that "11,,12" is
			// parsed before the collection is opened.
			var result = Run("/collection:" + new Uri(Path.Combine(folder, "missing.xml")), "/teamproject:Demo", "/builddefinition:Nightly", "/buildnumber:N1", "/changesets:11,,12");
			Assert.NotEqual(0, result.ExitCode);
			Assert.Contains("Input string was not in a correct format", result.Error);
			Assert.Contains("System.FormatException", File.ReadAllText(Path.Combine(folder, "ExceptionInfo_TfsCreateBuild.txt")));
		}

		[Fact]
		public void AnUnknownChangesetLeavesTheBuildUnfinished()
		{
			// Changeset 99 is not in the collection. The build must stay InProgress and get no
			// compile-error count or child elements.
			var result = Run(CollectionArgument, "/teamproject:Demo", "/builddefinition:Nightly", "/buildnumber:N1", "/changesets:99", "/compileerrors:2");
			Assert.NotEqual(0, result.ExitCode);
			Assert.Contains("99", result.Error);
			var build = XElement.Load(CollectionPath).Descendants("Build").Single();
			Assert.Equal("InProgress", Attribute(build, "Status"));
			var node = build.Element("BuildProjectNode");
			Assert.Null(node.Attribute("CompilationErrors"));
			Assert.Empty(node.Elements());
		}

		[Fact]
		public void ADefinitionWithoutControllerGetsThePlaceholder()
		{
			// "Old" has no controller, so the run must give it the placeholder name and create a
			// controller with that name.
			var result = Run(CollectionArgument, "/teamproject:Demo", "/builddefinition:Old", "/buildnumber:N1");
			Assert.True(result.ExitCode == 0, result.ToString());
			var root = XElement.Load(CollectionPath);
			Assert.Equal("TfsCreateBuild Controller", Attribute(root.Descendants("BuildDefinition").Single(), "Controller"));
			Assert.Equal("TfsCreateBuild Controller", Attribute(root.Element("BuildServiceHost").Element("BuildController"), "Name"));
		}

		[Fact]
		public void AProjectWithoutDefaultTemplateFails()
		{
			var result = Run(CollectionArgument, "/teamproject:Bare", "/builddefinition:Nightly", "/buildnumber:N1");
			Assert.NotEqual(0, result.ExitCode);
			Assert.Contains("There is no default build process template", result.Error);
			// Element("TeamProject") is Demo and the next TeamProject is Bare. Bare must still
			// have no children, meaning no definition was added.
			Assert.Empty(XElement.Load(CollectionPath).Element("TeamProject").ElementsAfterSelf("TeamProject").Elements());
		}
	}
}
