/*
 * Finds a fan's position in a list of GenericFanText entries by its control title.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Norrano.ConnectBot.Computer.Sensor
{
    public static class FindSensorData
    {
        /// <summary>
        /// Returns the index of the first entry whose ControlTitle equals the title exactly, case
        /// included, or -1 if none does. A null, empty or whitespace title gives -1, an empty list
        /// gives -1, and the list itself must not be null. With titles "Fan1" and "Fan2", the title
        /// "Fan2" gives 1 and "fan2" gives -1.
        /// </summary>
        public static int IndexOf(
            string sourceFanControlTitle,
            List<GenericFanText>
                sourceFanControlTexts)
        {
            int rIndex = -1;

            if (string.IsNullOrEmpty(sourceFanControlTitle) ||
                string.IsNullOrWhiteSpace(sourceFanControlTitle))
            {
                return rIndex;
            }
            if (sourceFanControlTexts.Count == 0)
            {
                return rIndex;
            }

            for (int i = 0; i < sourceFanControlTexts.Count; i++)
            {
                if (string.Compare(
                    sourceFanControlTitle,
                    sourceFanControlTexts[i].ControlTitle,
                    false,
                    CultureInfo.InvariantCulture) == 0)
                {
                    rIndex = i;
                    break;
                }
            }

            return rIndex;
        }
    }
}
