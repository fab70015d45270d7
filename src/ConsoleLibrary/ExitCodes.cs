/*
 * Exit codes returned by Run; printing the help also returns Success.
 */
namespace ConsoleLibrary
{
	public enum ExitCodes
	{
		Success = 0,
		InvalidArguments = 1,
		UnhandledException = 2
	}
}
