/*
 * Carries the outcome of a delete-upload request as two flags and two sizes, filled by
 * deserializing the server's JSON in PelraRaWebRequest.DeleteUploadData. There is no constructor,
 * so the flags start false and the sizes start at 0. Equals compares the four values in
 * declaration order and returns false at the first that differs.
 */
using System;

namespace Norrano.ConnectBot.PelraRa
{
    public class DeleteUploadDataResult : IEquatable<DeleteUploadDataResult>
    {
        #region Properties
        public bool HardwareDataIsUpdateOfExisting { get; set; }

        public bool SensorDataIsUpdateOfExisting { get; set; }

        public ulong HardwareDataSize { get; set; }

        public ulong SensorDataSize { get; set; }
        #endregion

        /// <summary>
        /// Every member is a value type, so this copy is fully independent of the source.
        /// </summary>
        public object Clone()
        {
            return new DeleteUploadDataResult
            {
                HardwareDataIsUpdateOfExisting =
                    this.HardwareDataIsUpdateOfExisting,
                SensorDataIsUpdateOfExisting =
                    this.SensorDataIsUpdateOfExisting,
                HardwareDataSize = this.HardwareDataSize,
                SensorDataSize = this.SensorDataSize
            };
        }

        /// <summary>
        /// other must not be null. IsEquals stays false through every early return and is set to
        /// true only after all four fields match.
        /// </summary>
        public bool Equals(DeleteUploadDataResult other)
        {
            bool IsEquals = false;

            #region HardwareDataIsUpdateOfExisting
            if (this.HardwareDataIsUpdateOfExisting !=
                other.HardwareDataIsUpdateOfExisting)
            {
                return IsEquals;
            }
            #endregion

            #region SensorDataIsUpdateOfExisting
            if (this.SensorDataIsUpdateOfExisting !=
                other.SensorDataIsUpdateOfExisting)
            {
                return IsEquals;
            }
            #endregion

            #region HardwareDataSize
            if (this.HardwareDataSize !=
                other.HardwareDataSize)
            {
                return IsEquals;
            }
            #endregion

            #region SensorDataSize
            if (this.SensorDataSize !=
                other.SensorDataSize)
            {
                return IsEquals;
            }
            #endregion

            IsEquals = true;
            return IsEquals;
        }
    }
}
