/*
 * Stand-in for Norrano.WinRegistry, the maker's registry helper: a small working replacement over
 * Microsoft.Win32.Registry (which Mono keeps in files, under MONO_REGISTRY_PATH when it is set).
 * Only the members that ConnectBotPreferences calls.
 */
namespace Norrano.WinRegistry
{
    using Microsoft.Win32;

    public class RegistryKeyHandle
    {
        public bool IsSubkeyExist(RegistryHive hive, string subkeyPath)
        {
            using (RegistryKey key = Open(hive, subkeyPath, false))
            {
                return key != null;
            }
        }

        public void CreateSubKey(RegistryHive hive, string subkeyPath)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            {
                baseKey.CreateSubKey(subkeyPath).Close();
            }
        }

        public bool IsValueNameExist(RegistryHive hive, string subkeyPath, string valueName)
        {
            using (RegistryKey key = Open(hive, subkeyPath, false))
            {
                return key != null && key.GetValue(valueName) != null;
            }
        }

        public void ReadDwordValue(RegistryHive hive, string subkeyPath, string valueName, out uint value)
        {
            using (RegistryKey key = Open(hive, subkeyPath, false))
            {
                value = unchecked((uint)(int)key.GetValue(valueName));
            }
        }

        public void WriteDwordValue(RegistryHive hive, string subkeyPath, string valueName, uint value)
        {
            using (RegistryKey key = Open(hive, subkeyPath, true))
            {
                key.SetValue(valueName, unchecked((int)value), RegistryValueKind.DWord);
            }
        }

        private static RegistryKey Open(RegistryHive hive, string subkeyPath, bool writable)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            {
                return baseKey.OpenSubKey(subkeyPath, writable);
            }
        }
    }

    public static class RegistryNorranoKeyPath
    {
        /// <summary>
        /// The maker's key is SOFTWARE\Norrano, and each product has its own subkey below it; a
        /// 32-bit view (bNativeView false) puts both under WOW6432Node.
        /// </summary>
        public static void Get(string productName, bool bNativeView, out string baseKeyPath, out string productSubkeyPath)
        {
            baseKeyPath = (bNativeView ? @"SOFTWARE" : @"SOFTWARE\WOW6432Node") + @"\Norrano";
            productSubkeyPath = baseKeyPath + @"\" + productName;
        }
    }
}
