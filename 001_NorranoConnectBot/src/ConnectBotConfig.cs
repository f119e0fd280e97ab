/*
 * Holds the two stored preference flags as integers so that they can be written to and read from
 * the XML backup file. ConnectBotPreferences puts 1 here for on and 0 for off. Clone copies both
 * values into a new object, and Equals compares them field by field.
 */
namespace Norrano.ConnectBot
{
    using System;

    /// <summary>
    /// The <see cref="ConnectBotConfig"/> class encapsulates a configuration for the IXTELIO ConnectBot.
    /// </summary>
    public class ConnectBotConfig : System.IEquatable<ConnectBotConfig>
    {
        #region Public constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Norrano.ConnectBot.ConnectBotConfig"/> class.
        /// </summary>
        public ConnectBotConfig()
        {
            // Both flags start at 0, which the restore path treats as off.
            this.PrivacyPolicyAcceptanceStatus = 0;
            this.UploadHardwareSummaryServiceActivation = 0;
        }
        #endregion

        #region Properties
        public int PrivacyPolicyAcceptanceStatus { get; set; }

        public int UploadHardwareSummaryServiceActivation { get; set; }
        #endregion

        #region Public methods

        public object Clone()
        {
            return new ConnectBotConfig()
            {
                PrivacyPolicyAcceptanceStatus = this.PrivacyPolicyAcceptanceStatus,
                UploadHardwareSummaryServiceActivation = this.UploadHardwareSummaryServiceActivation
            };
        }

        /// <summary>
        /// Two configs are equal only when both integers match exactly. For example, 0 and 2
        /// compare unequal even though restoring writes both as off.
        /// </summary>
        public bool Equals(ConnectBotConfig other)
        {
            bool retVal = false;

            if (this.PrivacyPolicyAcceptanceStatus != other.PrivacyPolicyAcceptanceStatus)
            {
                return retVal;
            }

            if (this.UploadHardwareSummaryServiceActivation != other.UploadHardwareSummaryServiceActivation)
            {
                return retVal;
            }

            retVal = true;
            return retVal;
        }
        #endregion
    }
}
