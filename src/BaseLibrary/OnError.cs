using System;

namespace BaseLibrary
{
	public static class OnError
	{
		/// <summary>
		/// Runs the action and swallows any exception it throws, so that the caller goes on.
		/// </summary>
		public static void ResumeNext(Action action)
		{
			try
			{
				action();
			}
			catch
			{
			}
		}
	}
}
