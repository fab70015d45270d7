/*
 * xUnit tests of BaseLibrary helpers and of TelemetryRecorder, each checked through what it writes
 * or returns. Names built from a new Guid keep the registry key and the temporary folder apart
 * from those of other runs. The tests change state the whole process or user shares: the current
 * user's registry, an environment variable and Trace.Listeners. The registry key and the trace
 * listener are removed in finally blocks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using BaseLibrary;
using Microsoft.Win32;
using TelemetryLibrary;
using Xunit;

namespace TfsCreateBuild.Tests
{
	public class LibraryTests
	{
		[Fact]
		public void LicenseAgreementRemembersConsentForItsTextOnly()
		{
			string application = "TfsCreateBuildTests" + Guid.NewGuid().ToString("N");
			try
			{
				var agreement = new LicenseAgreement(application, "First agreement");
				Assert.False(agreement.HasUserGivenConsent());
				agreement.RememberUserHasGivenConsent();
				Assert.True(agreement.HasUserGivenConsent());
				// Same application but another text: the consent stored above must not count, so
				// the stored consent is tied to the text.
				Assert.False(new LicenseAgreement(application, "Changed agreement").HasUserGivenConsent());
			}
			finally
			{
				// Passing false means no exception is thrown when the key was never created.
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\" + application, false);
			}
		}

		private class TestApplication : ApplicationBase
		{
			public TestApplication(string logPath) { ExceptionLogPath = logPath; }

			public void Handle(Exception ex) { HandleException(ex); }
		}

		[Fact]
		public void HandleExceptionDumpsTheExceptionWithoutTheUserName()
		{
			string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
			// The value holds the user name, so the dump's environment section shows whether that
			// name is masked as <USER>.
			Environment.SetEnvironmentVariable("TFSCREATEBUILD_TEST_VALUE", "home of " + Environment.UserName);
			var application = new TestApplication(folder);

			application.Handle(new InvalidOperationException("Something failed"));

			string dump = File.ReadAllText(Path.Combine(folder, "ExceptionInfo_" + application.ExeNameWithoutExtension + ".txt"));
			Assert.Contains("System.InvalidOperationException: Something failed", dump);
			Assert.Contains("TFSCREATEBUILD_TEST_VALUE = home of <USER>", dump);
			Directory.Delete(folder, true);
		}

		[Fact]
		public void GetTextFromResourceReadsAnEmbeddedResource()
		{
			var assembly = Assembly.GetExecutingAssembly();
			Assert.Equal("Text of an embedded resource.", assembly.GetTextFromResource("Sample.txt").Trim());
			Assert.Null(assembly.GetTextFromResource("Missing.txt"));
			Assert.Throws<ArgumentNullException>(() => assembly.GetTextFromResource(""));
		}

		[Fact]
		public void ToHumanReadableStringPicksTheLargestUnit()
		{
			Assert.Equal("00:00:00", TimeSpan.Zero.ToHumanReadableString());
			// A value of 1.25 seconds shows with one decimal place; from a minute up the format
			// switches to clock notation, named by its largest unit.
			Assert.Equal("1.2 second(s)", TimeSpan.FromSeconds(1.25).ToHumanReadableString());
			Assert.Equal("1:30 minute(s)", TimeSpan.FromSeconds(90).ToHumanReadableString());
			Assert.Equal("2:05:00 hour(s)", new TimeSpan(2, 5, 0).ToHumanReadableString());
			Assert.Equal("3 day(s) 4:00:01 hour(s)", new TimeSpan(3, 4, 0, 1).ToHumanReadableString());
		}

		[Fact]
		public void CommandLineResultPrintsItsParts()
		{
			var result = new CommandLineResult { ExitCode = 3, Output = "out", Error = null };
			// A null Error still prints its BEGIN and END markers, with an empty line between
			// them.
			Assert.Equal("Exit Code: 3\n\nStandard Output -- BEGIN:\nout\nStandard Output -- END\n\nStandard Error -- BEGIN:\n\nStandard Error -- END", result.ToString());
		}

		[Fact]
		public void TelemetryIsRecordedOnlyWhileStarted()
		{
			var output = new StringWriter();
			var listener = new TextWriterTraceListener(output);
			Trace.Listeners.Add(listener);
			try
			{
				var recorder = new TelemetryRecorder();
				recorder.Start();
				recorder.TrackValue("Started", 5);
				// Cancel records nothing even while the recorder is started; only End or Dispose
				// would record.
				recorder.TrackFeatureUsageStarted("Cancelled").Cancel();
				recorder.Stop();
				recorder.TrackValue("Stopped", 6);
				listener.Flush();

				// TextWriterTraceListener writes the category, a colon and then the message; the
				// value tracked after Stop is absent.
				Assert.Equal("Telemetry: Value: Started = 5" + Environment.NewLine, output.ToString());
			}
			finally
			{
				// Trace.Listeners is shared by the whole process, so the listener is removed even
				// when an assertion fails.
				Trace.Listeners.Remove(listener);
			}
		}
	}
}
