/*
 * Holds a disk model string and a size as ulong, which start as an empty string and 0. Clone
 * copies both values into a new instance. Equals compares Model under the invariant culture,
 * ignoring case, then compares Size exactly, and returns false at the first mismatch.
 */
using System;
using System.Globalization;

namespace Norrano.ConnectBot.Computer.DiskDrive
{
    public class DiskDriveSummary : IEquatable<DiskDriveSummary>
    {
        public DiskDriveSummary()
        {
            this.Model = string.Empty;
            this.Size = 0;
        }

        #region Properties
        public string Model { get; set; }

        public ulong Size { get; set; }
        #endregion

        public object Clone()
        {
            return new DiskDriveSummary
            {
                Model = this.Model,
                Size = this.Size
            };
        }

        /// <summary>
        /// other must not be null, because its fields are read without a check; a model of "X1"
        /// matches "x1" only if the sizes are also equal.
        /// </summary>
        public bool Equals(DiskDriveSummary other)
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

            #region Size
            lIsEquals = this.Size == other.Size;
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
