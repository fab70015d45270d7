using System.Diagnostics.CodeAnalysis;

namespace BaseLibrary
{
	/// <summary>
	/// This is a non-operational text output writer that is used for machine-specific operations.  It will not actually do anything when called explicitly.
	/// </summary>
    [ExcludeFromCodeCoverage]
    internal class DebugTextOutputWriter : ITextOutputWriter
    {
        /// <summary>
        /// Every member discards its input without formatting, so a bad format string never throws
        /// here.
        /// </summary>
        public void Write(string value) { }
        public void Write(string format, params object[] arg) { }

        public void WriteLine(string value) { }

        public void WriteLine(string format, params object[] arg) { }

        public void WriteVerbose(string value) { }

        public void WriteVerbose(string format, params object[] arg) { }

        public void WriteWarning(string message) { }

        public void WriteWarning(string format, params object[] arg) { }


        public void WriteError(string message) { }


        public void WriteError(string format, params object[] arg) { }
    }
}
