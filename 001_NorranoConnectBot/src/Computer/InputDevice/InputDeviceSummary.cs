/*
 * Holds an input device's name and type as strings that start empty rather than null. Clone
 * returns a new instance with both strings. Equals compares Name and then Type under the invariant
 * culture, ignoring case, and returns false at the first mismatch, so a "Keyboard" entry equals
 * one typed "keyboard" when the names also match.
 */
using System;
using System.Globalization;

namespace Norrano.ConnectBot.Computer.InputDevice
{
    public class InputDeviceSummary : IEquatable<InputDeviceSummary>
    {
        public InputDeviceSummary()
        {
            this.Name = string.Empty;
            this.Type = string.Empty;
        }

        #region Properties
        public string Name { get; set; }

        public string Type { get; set; }
        #endregion

        public object Clone()
        {
            return new InputDeviceSummary
            {
                Name = this.Name,
                Type = this.Type
            };
        }

        /// <summary>
        /// other must not be null, because its fields are read without a check.
        /// </summary>
        public bool Equals(InputDeviceSummary other)
        {
            bool lIsEquals = false;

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

            #region Type
            lIsEquals = string.Compare(
                this.Type,
                other.Type,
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
