namespace BaseLibrary
{
	/// <summary>
	/// Reads and stores a user's consent to a license agreement, and asks for it.
	/// </summary>
	public interface IEulaProvider
	{
		bool HasUserGivenConsent();

		void RememberUserHasGivenConsent();

		/// <summary>
		/// Asks the user for consent and returns whether it was given.
		/// </summary>
		bool ShowConsentUI();
	}
}
