/*
 * Pairs a fan control's title with the title of the temperature input linked to it, and both start
 * empty. Clone copies both strings into a new instance. Equals compares ControlTitle and then
 * TemperatureInputTitle under the invariant culture, ignoring case, whereas FindSensorData.IndexOf
 * matches ControlTitle with case included.
 */
using System.Globalization;

namespace Norrano.ConnectBot.Computer.Sensor
{
    public class GenericFanText
    {
        public GenericFanText()
        {
            this.ControlTitle = string.Empty;
            this.TemperatureInputTitle = string.Empty;
        }

        #region Properties
        public string ControlTitle { get; set; }

        public string TemperatureInputTitle { get; set; }
        #endregion

        public object Clone()
        {
            return new GenericFanText
            {
                ControlTitle = this.ControlTitle,
                TemperatureInputTitle = this.TemperatureInputTitle
            };
        }

        /// <summary>
        /// other must not be null. This is a plain public method rather than an IEquatable
        /// implementation, since the class declares no interface.
        /// </summary>
        public bool Equals(GenericFanText other)
        {
            bool IsEquals = false;

            #region ControlTitle
            IsEquals = string.Compare(
                this.ControlTitle,
                other.ControlTitle,
                true,
                CultureInfo.InvariantCulture) == 0;
            if (!IsEquals)
            {
                return IsEquals;
            }
            #endregion

            #region TemperatureInputTitle
            IsEquals = string.Compare(
                this.TemperatureInputTitle,
                other.TemperatureInputTitle,
                true,
                CultureInfo.InvariantCulture) == 0;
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
