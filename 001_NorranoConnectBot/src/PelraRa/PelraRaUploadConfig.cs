/*
 * Holds the sensor upload interval, starting at 0; PelraRaWebRequest fills it from the server's
 * interval query.
 */
using System;

namespace Norrano.ConnectBot.PelraRa
{
    public class PelraRaUploadConfig : IEquatable<PelraRaUploadConfig>
    {
        public PelraRaUploadConfig()
        {
            this.SensorUploadInterval = 0;
        }

        #region Properties
        public ulong SensorUploadInterval { get; set; }
        #endregion

        public object Clone()
        {
            return new PelraRaUploadConfig
            {
                SensorUploadInterval = this.SensorUploadInterval
            };
        }

        /// <summary>
        /// Unlike the summaries' Equals methods, this one handles a null argument and returns false
        /// for it; otherwise the two intervals must match exactly.
        /// </summary>
        public bool Equals(PelraRaUploadConfig other)
        {
            bool IsEquals = false;

            if (other == null)
            {
                return IsEquals;
            }

            #region SensorUploadInterval
            if (this.SensorUploadInterval !=
                other.SensorUploadInterval)
            {
                return IsEquals;
            }
            #endregion

            IsEquals = true;
            return IsEquals;
        }
    }
}
