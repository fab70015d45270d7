using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace BaseLibrary
{
	/// <summary>
	/// Container class for extension methods for the standard Assembly class.
	/// </summary>
    public static class AssemblyExtensions
	{
		/// <summary>
		/// Finds the specified resource embedded in the Assembly and returns its text.
		/// </summary>
		/// <param name="asm">The assembly.</param>
		/// <param name="resourceName">Name of the embedded resource to read.</param>
		/// <returns>The resource text, or <see langword="null"/> if the resource is not found.</returns>
		public static string GetTextFromResource(this Assembly asm, string resourceName)
		{
			// An empty name is rejected like null.
			if (string.IsNullOrEmpty(resourceName))
				throw new ArgumentNullException("resourceName");

			// The full, case-sensitive manifest name is needed. A name that does not match returns
			// null rather than throwing.
			using (var stream = asm.GetManifestResourceStream(resourceName))
			{
				if (stream == null)
					return null;

				// The encoding is taken from a byte order mark when present and is UTF-8
				// otherwise.
				using (var reader = new StreamReader(stream))
				{
					return reader.ReadToEnd();
				}
			}
		}
	}
}
