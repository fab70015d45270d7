namespace BaseLibrary
{
	/// <summary>
	/// Writes text, verbose, warning and error output to a destination of the implementer's choice.
	/// </summary>
	public interface ITextOutputWriter
	{
		void Write(string value);
		void Write(string format, params object[] args);

		void WriteLine(string value);
		void WriteLine(string format, params object[] args);

		void WriteVerbose(string value);
		void WriteVerbose(string format, params object[] args);

		void WriteWarning(string message);
		void WriteWarning(string format, params object[] args);

		void WriteError(string message);
		void WriteError(string format, params object[] args);
	}
}
