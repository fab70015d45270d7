using System;
using System.Diagnostics;
using System.Reflection;
using BaseLibrary;

namespace EulaExample
{
	/// <summary>
	/// Asks for consent to the embedded agreement with BaseLibrary's LicenseAgreement, once.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			string agreementText = Assembly.GetExecutingAssembly().GetTextFromResource("Agreement.txt");
			var agreement = new LicenseAgreement("EulaExample", agreementText);

			if (agreement.HasUserGivenConsent())
			{
				Console.WriteLine("Consent was already given.");
				return;
			}

			// Only the dialog's Agree button stores the consent.
			var stopwatch = Stopwatch.StartNew();
			bool agreed = agreement.ShowConsentUI();
			Console.WriteLine("The user {0} in {1}.", agreed ? "agreed" : "declined", stopwatch.Elapsed.ToHumanReadableString());
		}
	}
}
