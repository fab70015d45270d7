using System;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;

namespace BaseLibrary
{
    /// <summary>
    /// Maintains the state of a user's consent for a license agreement and provides methods to read the state/UI to get consent.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class LicenseAgreement : IEulaProvider
    {
        #region Properties

        // For persisting EULA info in registry.
        private readonly string ApplicationName;
        /// <summary>
        /// Consent is stored as a hash of the agreement text, so any change to the text invalidates
        /// earlier consent and the user is asked again.
        /// </summary>
        private readonly string AgreementHash;
        /// <summary>
        /// For an application name of Tool, the key is HKCU\Software\Tool.
        /// </summary>
        private const string REG_KEY = @"Software\{0}";
        private const string REG_NAME = "EulaAccepted";

        /// <summary>
        /// The actual text of the EULA.
        /// </summary>
        public readonly string AgreementText;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseAgreement"/> class.
        /// </summary>
        /// <param name="applicationName">Name of the application.</param>
        /// <param name="agreementText">The agreement text.</param>
        public LicenseAgreement(string applicationName, string agreementText)
        {
            // An empty string is rejected the same way as null.
            if (string.IsNullOrEmpty(applicationName))
            {
                throw new ArgumentNullException("applicationName");
            }

            if (string.IsNullOrEmpty(agreementText))
            {
                throw new ArgumentNullException("agreementText");
            }

            this.ApplicationName = applicationName;

            // Save initial values.
            this.AgreementText = agreementText;
            AgreementHash = new MD5HashCalculator().CalculateHash(this.AgreementText);
        }

        /// <summary>
        /// Any registry error counts as no consent. A missing value becomes an empty string, which
        /// never equals the hash.
        /// </summary>
        public bool HasUserGivenConsent()
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(this.RegistryKey, false))
                {
                    return rk == null ? false : Convert.ToString(rk.GetValue(REG_NAME)).Equals(AgreementHash);
                }
            }
            catch
            {
                return false;
            }
        }

        public void RememberUserHasGivenConsent()
        {
            // Opens or creates the key and overwrites any earlier hash. Registry errors are not
            // caught here.
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(this.RegistryKey))
            {
                rk.SetValue(REG_NAME, AgreementHash, RegistryValueKind.String);
            }
        }


        private string RegistryKey
        {
            get { return string.Format(REG_KEY, this.ApplicationName); }
        }


        /// <summary>
        /// Consent is stored only when the user chooses Agree. Declining leaves the registry
        /// untouched, so the user is asked again next time.
        /// </summary>
        public bool ShowConsentUI()
        {
            // Embedding in the UI class to avoid the UI dependency whenever this is called
            if (EulaDialog.Show(this.AgreementText))
            {
                this.RememberUserHasGivenConsent();

                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
