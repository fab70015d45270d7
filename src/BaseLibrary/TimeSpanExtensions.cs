using System;

namespace BaseLibrary
{
	public static class TimeSpanExtensions
	{
		/// <summary>
		/// Converts any TimeSpan to a human-readable string that is reasonably accurate yet expressive.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static string ToHumanReadableString(this TimeSpan source)
		{
			// Zero gives "00:00:00". The custom formats print no sign, so negative spans read as
			// positive. For example, 90 s gives "1:30 minute(s)", and 1.25 s gives "1.2 second(s)"
			// because tenths are truncated.
			if (source.Equals(TimeSpan.Zero))
			{
				return source.ToString();
			}
			else
			{
				if (source.Days == 0)
				{
					if (source.Hours == 0)
					{
						if (source.Minutes == 0)
							return source.ToString(@"s\.f' second(s)'");
						else
							return source.ToString(@"m\:ss' minute(s)'");
					}
					else
					{
						return source.ToString(@"h\:mm\:ss' hour(s)'");
					}
				}
				else
				{
					return source.ToString(@"d' day(s) 'h\:mm\:ss' hour(s)'");
				}
			}
		}
	}
}
