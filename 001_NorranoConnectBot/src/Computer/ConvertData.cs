/*
 * Converts the summary types to and from JSON with Newtonsoft's default settings. The four To
 * overloads are told apart by their parameter types: an object with an out string serializes, and
 * a string with an out object deserializes. The deserializers return null for blank input without
 * calling the parser.
 */
using Norrano.ConnectBot.Computer.Motherboard;

namespace Norrano.ConnectBot.Computer
{
    /// <summary>
    /// Helper class to serialize the data.
    /// </summary>
    public static class ConvertData
    {
        #region Public methods

        /// <summary>
        /// Serializes a <see cref="ComputerSystemSummary"/> object to JSON text.
        /// </summary>
        /// <param name="sourceComputerSystemSummary">The source object to serialize.</param>
        /// <param name="destinationJsonText">The JSON destination to write to.</param>
        public static void To(Norrano.ConnectBot.Computer.ComputerSystemSummary sourceComputerSystemSummary, out string destinationJsonText)
        {
            // Serialization follows the object's runtime type, so a ComputerSystemSummaryResponse
            // passed here also emits HostIp. A null summary yields the text null rather than an
            // empty string.
            destinationJsonText = string.Empty;

            destinationJsonText = Newtonsoft.Json.JsonConvert.SerializeObject(sourceComputerSystemSummary);
        }

        /// <summary>
        /// Deserializes the specific JSON text to a <see cref="ComputerSystemSummary" /> object.
        /// </summary>
        /// <param name="sourceJsonText">The JSON source text to read.</param>
        /// <param name="destinationComputerSystemSummary">The destination object to be deserialized.</param>
        public static void To(string sourceJsonText, out Norrano.ConnectBot.Computer.ComputerSystemSummary destinationComputerSystemSummary)
        {
            destinationComputerSystemSummary = null;

            // Null, empty and whitespace-only text all leave the result null. Malformed JSON still
            // reaches the parser, and its exception propagates to the caller.
            if (string.IsNullOrEmpty(sourceJsonText) || string.IsNullOrWhiteSpace(sourceJsonText))
            {
                return;
            }

            // Reading into the base type ignores unknown keys by default, so a HostIp key in the
            // text is dropped.
            destinationComputerSystemSummary = Newtonsoft.Json.JsonConvert.DeserializeObject<Norrano.ConnectBot.Computer.ComputerSystemSummary>(sourceJsonText);
        }
        
        
        /// <summary>
        /// Serializes a <see cref="HardwareMonitorSummary"/> object to JSON text.
        /// </summary>
        /// <param name="sourceHardwareMonitorSummary">The source object to serialize.</param>
        /// <param name="destinationJsonText">The JSON destination to write to.</param>
        public static void To(Norrano.ConnectBot.Computer.HardwareMonitorSummary sourceHardwareMonitorSummary, out string destinationJsonText)
        {
            destinationJsonText = string.Empty;

            // Uses the same runtime-type rule as the summary serializer.
            destinationJsonText = Newtonsoft.Json.JsonConvert.SerializeObject(sourceHardwareMonitorSummary);
        }

        /// <summary>
        /// Deserializes the specific JSON text to a <see cref="HardwareMonitorSummary" /> object.
        /// </summary>
        /// <param name="sourceJsonText">The JSON source text to read.</param>
        /// <param name="destinationHardwareMonitorSummary">The destination object to be deserialized.</param>
        public static void To(string sourceJsonText, out Norrano.ConnectBot.Computer.HardwareMonitorSummary destinationHardwareMonitorSummary)
        {
            destinationHardwareMonitorSummary = null;

            if (string.IsNullOrEmpty(sourceJsonText) || string.IsNullOrWhiteSpace(sourceJsonText))
            {
                return;
            }

            // Any text that passes the blank check above is parsed, and the literal null gives a
            // null result.
            destinationHardwareMonitorSummary = Newtonsoft.Json.JsonConvert.DeserializeObject<Norrano.ConnectBot.Computer.HardwareMonitorSummary>(sourceJsonText);
        }
        #endregion
    }
}
