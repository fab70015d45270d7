/*
 * Sends every ITextOutputWriter call only to System.Diagnostics.Trace listeners. Write and
 * WriteLine go out unlabelled, while verbose, warning and error calls use TraceInformation,
 * TraceWarning and TraceError, which tag each message with its event type.
 */
using System.Diagnostics.CodeAnalysis;

namespace BaseLibrary
{
	/// <summary>
	/// This TextOutputWriter relies on the WriteVerbose functionality of the standard System.Diagnostics.Trace class, writing *only* to the Trace output.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class TraceOutputWriter : ITextOutputWriter
	{
		public void Write(string value) { System.Diagnostics.Trace.Write(value); }

		/// <summary>
		/// The Write and WriteLine format overloads format at once with string.Format, while the
		/// verbose, warning and error overloads pass the format and args to Trace.
		/// </summary>
		public void Write(string format, params object[] args) { System.Diagnostics.Trace.Write(string.Format(format, args)); }

		public void WriteLine(string value) { System.Diagnostics.Trace.WriteLine(value); }

		public void WriteLine(string format, params object[] args) { System.Diagnostics.Trace.WriteLine(string.Format(format, args)); }

		public void WriteVerbose(string value) { System.Diagnostics.Trace.TraceInformation(value); }

		public void WriteVerbose(string format, params object[] args) { System.Diagnostics.Trace.TraceInformation(format, args); }

		public void WriteWarning(string message) { System.Diagnostics.Trace.TraceWarning(message); }

		public void WriteWarning(string format, params object[] args) { System.Diagnostics.Trace.TraceWarning(format, args); }

		public void WriteError(string message) { System.Diagnostics.Trace.TraceError(message); }

		public void WriteError(string format, params object[] args) { System.Diagnostics.Trace.TraceError(format, args); }
	}
}
