/*
 * Holds three integer processor readings, usage, temperature and fan speed, all starting at 0.
 * Clone copies them into a new instance. Equals compares them exactly in that order and returns
 * false at the first that differs, so readings of 40, 55, 1200 and 40, 56, 1200 are unequal at
 * Temperature.
 */
using System;

namespace Norrano.ConnectBot.Computer.Sensor
{
    public class GenericProcessorSensorData : IEquatable<GenericProcessorSensorData>
    {
        public GenericProcessorSensorData()
        {
            this.Usage = 0;
            this.Temperature = 0;
            this.FanSpeed = 0;
        }

        #region Properties
        public int Usage { get; set; }
        public int Temperature { get; set; }
        public int FanSpeed { get; set; }
        #endregion

        public object Clone()
        {
            return new GenericProcessorSensorData
            {
                Usage = this.Usage,
                Temperature = this.Temperature,
                FanSpeed = this.FanSpeed
            };
        }

        /// <summary>
        /// other must not be null, because its properties are read without a check.
        /// </summary>
        public bool Equals(GenericProcessorSensorData other)
        {
            bool IsEquals = false;

            #region Usage
            IsEquals = this.Usage == other.Usage;
            if (!IsEquals)
            {
                return IsEquals;
            }
            #endregion

            #region Temperature
            IsEquals = this.Temperature == other.Temperature;
            if (!IsEquals)
            {
                return IsEquals;
            }
            #endregion

            #region FanSpeed
            IsEquals = this.FanSpeed == other.FanSpeed;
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
