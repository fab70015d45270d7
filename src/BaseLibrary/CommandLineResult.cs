/*
 * Holds a command's exit code and its captured standard output and error; ToString prints each
 * inside labelled BEGIN/END blocks.
 */
namespace BaseLibrary
{
	public class CommandLineResult
	{
		public int ExitCode;
		public string Output;
		public string Error;

		public override string ToString()
		{
			return string.Format("Exit Code: {0}\n\n", ExitCode)
				+ "Standard Output -- BEGIN:\n"
				+ string.Format("{0}\n", Output)
				+ "Standard Output -- END\n\nStandard Error -- BEGIN:\n"
				+ string.Format("{0}\n", Error)
				+ "Standard Error -- END";
		}
	}
}
