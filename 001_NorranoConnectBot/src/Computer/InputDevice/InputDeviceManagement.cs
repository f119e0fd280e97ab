/*
 * Builds one list of keyboards and pointing devices from WMI. Read empties the caller's list,
 * fills one temporary list from Win32_Keyboard and another from Win32_PointingDevice through two
 * private helpers, and appends new copies of each entry in that order, so keyboards always come
 * before pointing devices. Each entry carries the device's WMI Name and a fixed Type of "Keyboard"
 * or "Mouse". The helpers swallow WMI exceptions, so a failed query only adds fewer entries or
 * none, and the other query still runs.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace Norrano.ConnectBot.Computer.InputDevice
{
    public class InputDeviceManagement
    {
        /// <summary>
        /// The list is passed by ref, but only its contents change; a null list makes the method
        /// return without running any query.
        /// </summary>
        public void Read(
            ref List<InputDeviceSummary> pCurrentInputDeviceSummarys)
        {
            List<InputDeviceSummary> tempKeyboardInputDeviceSummarys = null;
            List<InputDeviceSummary> tempMouseInputDeviceSummarys = null;

            if (pCurrentInputDeviceSummarys == null)
            {
                return;
            }
            // Cleared before filling, so entries from an earlier call never carry over.
            if (pCurrentInputDeviceSummarys.Count > 0)
            {
                pCurrentInputDeviceSummarys.Clear();
            }

            // A fresh list is needed here because the helper returns at once, adding nothing, when
            // handed null.
            tempKeyboardInputDeviceSummarys = new List<InputDeviceSummary>();
            RetrieveInputDeviceSummaryByWmi4Keyboard(
                ref tempKeyboardInputDeviceSummarys);
            // An empty result, from no keyboards or from a failed query, skips the copy and still
            // goes on to the pointing devices.
            if (tempKeyboardInputDeviceSummarys.Count > 0)
            {
                foreach (InputDeviceSummary lKeyboardInputDeviceSummary in
                    tempKeyboardInputDeviceSummarys)
                {
                    // Adds a new InputDeviceSummary with the same Name and Type instead of the
                    // helper's object, so the caller's list holds no references into the temporary
                    // list.
                    pCurrentInputDeviceSummarys.Add(
                        new InputDeviceSummary
                        {
                            Name = lKeyboardInputDeviceSummary.Name,
                            Type = lKeyboardInputDeviceSummary.Type
                        });
                }
            }

            // Pointing devices are gathered second, so they follow all keyboards in the caller's
            // list.
            tempMouseInputDeviceSummarys = new List<InputDeviceSummary>();
            RetrieveInputDeviceSummaryByWmi4Mouse(
                ref tempMouseInputDeviceSummarys);
            if (tempMouseInputDeviceSummarys.Count > 0)
            {
                foreach (InputDeviceSummary lMouseInputDeviceSummary in
                    tempMouseInputDeviceSummarys)
                {
                    pCurrentInputDeviceSummarys.Add(
                        new InputDeviceSummary
                        {
                            Name = lMouseInputDeviceSummary.Name,
                            Type = lMouseInputDeviceSummary.Type
                        });
                }
            }
        }

        /// <summary>
        /// Queries Win32_Keyboard and adds one summary per instance with its Name and the Type
        /// "Keyboard". A null list returns without querying, and a non-null list is cleared first.
        /// Any exception ends the loop and keeps the entries added so far.
        /// </summary>
        private void RetrieveInputDeviceSummaryByWmi4Keyboard(
            ref List<InputDeviceSummary> pCurrentInputDeviceSummarys)
        {
            ManagementObjectCollection queryCollection = null;

            if (pCurrentInputDeviceSummarys == null)
            {
                return;
            }
            if (pCurrentInputDeviceSummarys.Count > 0)
            {
                pCurrentInputDeviceSummarys.Clear();
            }

            try
            {
                using (ManagementClass mc = new ManagementClass(
                    "Win32_Keyboard"))
                using (queryCollection = mc.GetInstances())
                {
                    if (queryCollection.Count == 0)
                    {
                        return;
                    }
                    foreach (ManagementObject mo in queryCollection)
                    {
                        using (mo)
                        {
                            InputDeviceSummary lInputDeviceSummary =
                                new InputDeviceSummary();

                            if (mo.Properties["Name"].Value != null)
                            {
                                lInputDeviceSummary.Name =
                                    mo.Properties["Name"].Value.ToString();
                            }
                            // Type is set whether or not Name was present, so an unnamed keyboard
                            // still appears, with an empty Name.
                            lInputDeviceSummary.Type = "Keyboard";

                            pCurrentInputDeviceSummarys.Add(lInputDeviceSummary);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Follows the same steps as the keyboard helper but over Win32_PointingDevice, and every
        /// instance of that class is given the Type "Mouse", whatever kind of pointing device it
        /// is.
        /// </summary>
        private void RetrieveInputDeviceSummaryByWmi4Mouse(
            ref List<InputDeviceSummary> pCurrentInputDeviceSummarys)
        {
            ManagementObjectCollection queryCollection = null;

            if (pCurrentInputDeviceSummarys == null)
            {
                return;
            }
            if (pCurrentInputDeviceSummarys.Count > 0)
            {
                pCurrentInputDeviceSummarys.Clear();
            }

            try
            {
                using (ManagementClass mc = new ManagementClass(
                    "Win32_PointingDevice"))
                using (queryCollection = mc.GetInstances())
                {
                    if (queryCollection.Count == 0)
                    {
                        return;
                    }
                    foreach (ManagementObject mo in queryCollection)
                    {
                        using (mo)
                        {
                            InputDeviceSummary lInputDeviceSummary =
                                new InputDeviceSummary();

                            if (mo.Properties["Name"].Value != null)
                            {
                                lInputDeviceSummary.Name =
                                    mo.Properties["Name"].Value.ToString();
                            }
                            lInputDeviceSummary.Type = "Mouse";

                            pCurrentInputDeviceSummarys.Add(lInputDeviceSummary);
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
