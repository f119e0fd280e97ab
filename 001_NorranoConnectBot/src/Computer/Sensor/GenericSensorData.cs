/*
 * Holds a named integer sensor reading that starts with an empty name and 0. Clone is virtual and
 * GenericFanSensorData overrides it, so cloning through a base reference returns the derived type
 * with its nested reading. Equals compares Name under the invariant culture, ignoring case, and
 * compares Value exactly.
 */
using System;
using System.Globalization;

namespace Norrano.ConnectBot.Computer.Sensor
{
    public class GenericSensorData : IEquatable<GenericSensorData>
    {
        public GenericSensorData()
        {
            this.Name = string.Empty;
            this.Value = 0;
        }

        #region Properties
        public string Name { get; set; }

        public int Value { get; set; }
        #endregion

        public virtual object Clone()
        {
            return new GenericSensorData
            {
                Name = this.Name,
                Value = this.Value
            };
        }

        /// <summary>
        /// other must not be null; a reading named "Temp" with Value 50 equals one named "TEMP"
        /// with Value 50.
        /// </summary>
        public bool Equals(GenericSensorData other)
        {
            bool IsEquals = false;

            #region Name
            IsEquals = string.Compare(
                this.Name,
                other.Name,
                true,
                CultureInfo.InvariantCulture) == 0;
            if (!IsEquals)
            {
                return IsEquals;
            }
            #endregion

            #region Value
            IsEquals = this.Value == other.Value;
            if (!IsEquals)
            {
                return IsEquals;
            }
            #endregion

            IsEquals = true;
            return IsEquals;
        }
    }
}
