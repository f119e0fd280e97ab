/*
 * Holds a BIOS manufacturer and version as strings that start empty rather than null. Clone
 * returns a new instance with the same two strings. Equals treats two summaries as equal when both
 * fields match under the invariant culture, ignoring case, so "ABC" and "abc" compare equal. It
 * checks Manufacturer first and returns false at the first mismatch.
 */
using System;
using System.Globalization;

namespace Norrano.ConnectBot.Computer.BasicInputOutputSystem
{
    public class BIOSSummary : IEquatable<BIOSSummary>
    {
        public BIOSSummary()
        {
            this.Manufacturer = string.Empty;
            this.Version = string.Empty;
        }

        #region Properties
        public string Manufacturer { get; set; }

        public string Version { get; set; }
        #endregion

        public object Clone()
        {
            return new BIOSSummary
            {
                Manufacturer = this.Manufacturer,
                Version = this.Version
            };
        }

        /// <summary>
        /// other must not be null, because its fields are read without a check; true is reached
        /// only after both comparisons pass.
        /// </summary>
        public bool Equals(BIOSSummary other)
        {
            bool lIsEquals = false;

            #region Manufacturer
            lIsEquals = string.Compare(
                this.Manufacturer,
                other.Manufacturer,
                true,
                CultureInfo.InvariantCulture) == 0;
            if (!lIsEquals)
            {
                return lIsEquals;
            }
            #endregion

            #region Version
            lIsEquals = string.Compare(
                this.Version,
                other.Version,
                true,
                CultureInfo.InvariantCulture) == 0;
            if (!lIsEquals)
            {
                return lIsEquals;
            }
            #endregion

            lIsEquals = true;
            return lIsEquals;
        }
    }
}
