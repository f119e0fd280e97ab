/*
 * Extends the named integer sensor reading with a nested Temperature reading for the same fan.
 * Clone builds a new instance and clones Temperature through its virtual Clone, so the copy shares
 * no reading object with the source. Equals compares Name ignoring case, then Value exactly, then
 * Temperature through GenericSensorData's Equals, and returns false at the first difference.
 */
using System;
using System.Globalization;

namespace Norrano.ConnectBot.Computer.Sensor
{
    public class GenericFanSensorData : GenericSensorData, IEquatable<GenericFanSensorData>
    {
        public GenericFanSensorData()
        {
            this.Name = string.Empty;
            this.Value = 0;
            // Temperature starts as an empty reading rather than null; Clone and Equals both
            // depend on this, because they call members on it without a check.
            this.Temperature = new GenericSensorData();
        }

        #region Properties
        public GenericSensorData Temperature { get; set; }
        #endregion

        public override object Clone()
        {
            return new GenericFanSensorData
            {
                Name = this.Name,
                Value = this.Value,
                Temperature = (GenericSensorData)this.Temperature.Clone()
            };
        }

        /// <summary>
        /// other and its Temperature must not be null; Value 1200 against 1201 fails before the
        /// temperatures are compared.
        /// </summary>
        public bool Equals(GenericFanSensorData other)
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

            #region Temperature
            IsEquals = this.Temperature.Equals(other.Temperature);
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
