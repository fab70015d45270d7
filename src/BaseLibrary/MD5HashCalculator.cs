using System.Security.Cryptography;
using System.Text;

namespace BaseLibrary
{
	public class MD5HashCalculator
	{
		/// <summary>
		/// Returns the MD5 hash of the UTF-8 bytes of the text as lower-case hexadecimal.
		/// </summary>
		public string CalculateHash(string text)
		{
			using (var md5 = MD5.Create())
			{
				var hash = new StringBuilder();
				foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
					hash.Append(b.ToString("x2"));
				return hash.ToString();
			}
		}
	}
}
