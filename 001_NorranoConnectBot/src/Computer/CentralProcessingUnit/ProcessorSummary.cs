/*
 * Holds a processor's manufacturer and name as strings that start empty rather than null. Clone
 * returns a new instance with the same two strings. Equals treats two summaries as equal when both
 * fields match under the invariant culture, ignoring case, so "ABC" and "abc" compare equal. It
 * checks Manufacturer first and returns false at the first mismatch.
 */
using System;
using System.Globalization;

namespace Norrano.ConnectBot.Computer.CentralProcessingUnit
{
    public class ProcessorSummary : IEquatable<ProcessorSummary>
    {
        public ProcessorSummary()
        {
            this.Manufacturer = string.Empty;
            this.Name = string.Empty;
        }

        #region Properties
        public string Manufacturer { get; set; }

        public string Name { get; set; }
        #endregion

        public object Clone()
        {
            return new ProcessorSummary
            {
                Manufacturer = this.Manufacturer,
                Name = this.Name
            };
        }

        /// <summary>
        /// other must not be null, because its fields are read without a check; true is reached
        /// only after both comparisons pass.
        /// </summary>
        public bool Equals(ProcessorSummary other)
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

            #region Name
            lIsEquals = string.Compare(
                this.Name,
                other.Name,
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
