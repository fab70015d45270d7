using System;
using System.Text;

namespace BaseLibrary
{
	public static class StringExtensions
	{
		/// <summary>
		/// Replaces every occurrence of oldValue, found under the given comparison, with newValue.
		/// </summary>
		public static string Replace(this string source, string oldValue, string newValue, StringComparison comparisonType)
		{
			var result = new StringBuilder();
			int start = 0, index;
			while ((index = source.IndexOf(oldValue, start, comparisonType)) >= 0)
			{
				result.Append(source, start, index - start).Append(newValue);
				start = index + oldValue.Length;
			}
			return result.Append(source, start, source.Length - start).ToString();
		}
	}
}
