using System;
using ConsoleLibrary;
using Microsoft.TeamFoundation.Client;
using TelemetryLibrary;

namespace TFS.Tools.Core
{
	/// <summary>
	/// Base of a tool that works on a Team Project Collection, with telemetry recorded while it runs.
	/// </summary>
	public abstract class ExtendedClientBase<TArgs> : ConsoleApplicationBase<TArgs> where TArgs : TfsProjectRequiredArgumentsBase, new()
	{
		protected ITelemetryRecorder Analytics { get; } = new TelemetryRecorder();

		public override void Run()
		{
			Analytics.Start();
			try
			{
				base.Run();
			}
			finally
			{
				Analytics.Stop();
			}
		}

		protected override void HandleException(Exception ex)
		{
			Analytics.TrackException(ex);
			base.HandleException(ex);
		}

		protected TfsTeamProjectCollection ConnectToTfsCollection(Uri collectionUrl)
		{
			return new TfsTeamProjectCollection(collectionUrl);
		}
	}
}
