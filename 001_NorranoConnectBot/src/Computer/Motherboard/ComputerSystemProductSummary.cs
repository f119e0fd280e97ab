/*
 * Holds a product's model, manufacturer and UUID as strings that start empty. Clone copies all
 * three into a new instance. Equals checks Model, then Manufacturer, then UUID, each under the
 * invariant culture and ignoring case, and returns false at the first field that differs. Two
 * records whose UUIDs differ only in letter case, such as "ab-12" and "AB-12", are therefore
 * equal.
 */
using System;
using System.Globalization;
using System.Management;

namespace Norrano.ConnectBot.Computer.Motherboard
{
    public class ComputerSystemProductSummary : IEquatable<ComputerSystemProductSummary>
    {
        public ComputerSystemProductSummary()
        {
            this.Model = string.Empty;
            this.Manufacturer = string.Empty;
            this.UUID = string.Empty;
        }

        #region Properties
        public string Model { get; set; }

        public string Manufacturer { get; set; }

        public string UUID { get; set; }
        #endregion

        public object Clone()
        {
            return new ComputerSystemProductSummary
            {
                Model = this.Model,
                Manufacturer = this.Manufacturer,
                UUID = this.UUID
            };
        }

        /// <summary>
        /// other must not be null, because its fields are read without a check; true is reached
        /// only after all three comparisons pass.
        /// </summary>
        public bool Equals(ComputerSystemProductSummary other)
        {
            bool lIsEquals = false;

            #region Model
            lIsEquals = string.Compare(
                this.Model,
                other.Model,
                true,
                CultureInfo.InvariantCulture) == 0;
            if (!lIsEquals)
            {
                return lIsEquals;
            }
            #endregion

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

            #region UUID
            lIsEquals = string.Compare(
                this.UUID,
                other.UUID,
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
