/*
 * Stores the privacy acceptance, upload opt-in and do-not-ask flags as DWORD values under a
 * product subkey of HKEY_LOCAL_MACHINE, and mirrors the first two into an XML file in the temp
 * folder. Construction resolves the subkey path and creates the keys when they are missing. Every
 * getter and setter then goes through CheckEnable or Enable, which read or write 1 for on and 0
 * for off. SaveConfig snapshots the registry into the backup file and RestoreConfig writes the
 * file's values back, so a save must precede a restore for the restore to find anything.
 */
namespace Norrano.ConnectBot
{
    using System;
    using System.IO;

    using Microsoft.Win32;

    using Norrano.WinRegistry;
    using Norrano.Xml;

    /// <summary>
    /// The <see cref="ConnectBotPreferences"/> class encapsulates a UI preferences for the IXTELIO ConnectBot.
    /// </summary>
    public class ConnectBotPreferences
    {
        #region Private static fields
        /// <summary>
        /// Backing field for Instance; it is created on first access and reused after that.
        /// </summary>
        private static ConnectBotPreferences m_instance;
        #endregion

        #region Private constants
        /// <summary>
        /// Passed to the key path resolver, which decides the registry location from it.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "SmartSurvey";
        /// <summary>
        /// Registry value names. Each holds a DWORD, and only the value 1 reads as on.
        /// </summary>
        private const string REG_PRIVACY_POLICY_ACCEPTANCE_STATUS = "PrivacyPolicyAcceptanceStatus";
        private const string REG_ENABLE_UPLOAD_HW_SUMMARY_SERVICE_NAME = "UploadHardwareSummaryServiceActivation";
        private const string REG_DO_NOT_ASK_ME_AGAIN_NAME = "DoNotAskMeAgain";
        /// <summary>
        /// Backup file name; RetrieveBackupFilePath joins it to the directory returned by
        /// Path.GetTempPath.
        /// </summary>
        private const string TXT_BACKUP_XML_FILE_NAME = "IxtelioCareBackup.xml";
        #endregion

        #region Private fields
        private RegistryKeyHandle m_registryKeyManager;
        #endregion

        #region Public constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Norrano.ConnectBot.ConnectBotPreferences"/> class.
        /// </summary>
        public ConnectBotPreferences()
        {
            this.IsDisposed = false;

            // Any exception from the registry setup propagates out of this constructor, and
            // therefore also out of the first access to Instance.
            InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);
        }
        #endregion

        #region Properties
        public static ConnectBotPreferences Instance
        {
            get
            {
                // The first access builds the object, which runs the registry setup; every later
                // access returns that same object.
                return m_instance ?? (m_instance = new ConnectBotPreferences());
            }
        }

        public string ProductName { get; protected set; }

        /// <summary>
        /// This is always LocalMachine after construction. CheckEnable and Enable also pass
        /// LocalMachine directly, so the existence checks and the reads or writes target the same
        /// hive.
        /// </summary>
        public RegistryHive BaseKey { get; protected set; }

        /// <summary>
        /// The full product subkey path from the resolver; every flag read and write goes to this
        /// key.
        /// </summary>
        public string Subkey { get; protected set; }

        public bool IsDisposed { get; protected set; }
        #endregion

        #region Public methods
        /// <summary>
        /// True only when the value exists and equals 1; a missing key or value reads as not
        /// accepted.
        /// </summary>
        public bool IsAcceptPrivacyPolicy()
        {
            return CheckEnable(REG_PRIVACY_POLICY_ACCEPTANCE_STATUS);
        }

        /// <summary>
        /// Writes 1 or 0. Returns false when the subkey no longer exists or the write throws.
        /// </summary>
        public bool AcceptPrivacyPolicy(bool bAccept)
        {
            return Enable(REG_PRIVACY_POLICY_ACCEPTANCE_STATUS, bAccept);
        }

        public bool IsEnableDoNotAskMeAgain()
        {
            return CheckEnable(REG_DO_NOT_ASK_ME_AGAIN_NAME);
        }

        public bool EnableDoNotAskMeAgain(bool bEnable)
        {
            return Enable(REG_DO_NOT_ASK_ME_AGAIN_NAME, bEnable);
        }

        /// <summary>
        /// Uses the same read and write rules as the privacy flag, but under the upload value name.
        /// </summary>
        public bool IsEnableUploadHardwareSummaryService()
        {
            return CheckEnable(REG_ENABLE_UPLOAD_HW_SUMMARY_SERVICE_NAME);
        }

        public bool EnableUploadHardwareSummaryService(bool bEnable)
        {
            return Enable(REG_ENABLE_UPLOAD_HW_SUMMARY_SERVICE_NAME, bEnable);
        }

        public bool SaveConfig()
        {
            // True means the old backup was removed and, when at least one flag was on, the new
            // file was written successfully.
            bool retVal = false;

            ConnectBotConfig cfg = null;
            string newBackupFilePath = string.Empty;

            bool bIsAcceptedTermsAndPrivacyPolicy = false;
            bool bEnableUploadHWSummaryService = false;

            RetrieveBackupFilePath(out newBackupFilePath);
            if (string.IsNullOrEmpty(newBackupFilePath) || string.IsNullOrWhiteSpace(newBackupFilePath))
            {
                return retVal;
            }

            // Remove current backup file if exists.
            if (File.Exists(newBackupFilePath))
            {
                // The old backup is deleted before the flags are read, so a save with both flags
                // off leaves no backup file at all.
                File.Delete(newBackupFilePath);
            }

            retVal = true;

            // New and initialize the configuration object.
            cfg = new ConnectBotConfig();

            // Only these two flags are backed up; the do-not-ask flag is not part of the file.
            bIsAcceptedTermsAndPrivacyPolicy = CheckEnable(REG_PRIVACY_POLICY_ACCEPTANCE_STATUS);
            bEnableUploadHWSummaryService = CheckEnable(REG_ENABLE_UPLOAD_HW_SUMMARY_SERVICE_NAME);

            // Check the settings.
            if ( bIsAcceptedTermsAndPrivacyPolicy == false &&  bEnableUploadHWSummaryService == false)
            {
                // With both flags off this returns true without writing a file. A later
                // RestoreConfig then finds no file, returns false and leaves the registry
                // unchanged.
                return retVal;
            }

            // Assign the settings.
            if (bIsAcceptedTermsAndPrivacyPolicy)
            {
                // Booleans are mapped to 1 or 0, the same encoding Enable writes. For example,
                // accepted with upload off produces a file holding 1 and 0, and restoring it
                // writes 1 and 0 back.
                cfg.PrivacyPolicyAcceptanceStatus = 1;
            }
            else
            {
                cfg.PrivacyPolicyAcceptanceStatus = 0;
            }

            if (bEnableUploadHWSummaryService)
            {
                cfg.UploadHardwareSummaryServiceActivation = 1;
            }
            else
            {
                cfg.UploadHardwareSummaryServiceActivation = 0;
            }

            // Save to XML file.
            {
                Norrano.Xml.GenericConfigurationAccessBase<Norrano.ConnectBot.ConnectBotConfig> anConfig = null;

                // The generic XML helper writes cfg to the backup path, and its Write result
                // becomes the method's result.
                anConfig = new Norrano.Xml.GenericConfigurationFile<Norrano.ConnectBot.ConnectBotConfig>(newBackupFilePath);

                retVal = anConfig.Write(cfg);
            }

            return retVal;
        }

        public bool RestoreConfig()
        {
            bool retVal = false;
            
            ConnectBotConfig cfg = null;
            string backupFilePath = string.Empty;
            string targetValueName = string.Empty;

            RetrieveBackupFilePath(out backupFilePath);
            if (string.IsNullOrEmpty(backupFilePath) || string.IsNullOrWhiteSpace(backupFilePath))
            {
                return retVal;
            }

            // Without a backup file there is nothing to restore, and the registry is left
            // untouched.
            if (!File.Exists(backupFilePath))
            {
                return retVal;
            }

            cfg = new ConnectBotConfig();

            // Read from the XML file.
            {
                Norrano.Xml.GenericConfigurationAccessBase<Norrano.ConnectBot.ConnectBotConfig> anConfig = null;

                anConfig = new Norrano.Xml.GenericConfigurationFile<Norrano.ConnectBot.ConnectBotConfig>(backupFilePath);

                // Read may replace cfg through the ref parameter. A false result stops the restore
                // before any registry write happens.
                retVal = anConfig.Read(ref cfg);
            }

            if (!retVal)
            {
                return retVal;
            }

            // Restore the first setting.
            targetValueName = REG_PRIVACY_POLICY_ACCEPTANCE_STATUS;

            // Only exactly 1 enables the flag; 0, 2 or a negative number from the file all write
            // 0.
            if (cfg.PrivacyPolicyAcceptanceStatus == 1)
            {
                Enable(targetValueName, true);
            }
            else 
            {
                Enable(targetValueName, false);
            }

            targetValueName = REG_ENABLE_UPLOAD_HW_SUMMARY_SERVICE_NAME;

            if (cfg.UploadHardwareSummaryServiceActivation == 1)
            {
                Enable(targetValueName, true);
            }
            else
            {
                Enable(targetValueName, false);
            }

            // The two Enable results are not inspected, so true here means the file was read, not
            // that both registry writes succeeded.
            retVal = true;

            return retVal;
        }

        #region Dispose methods
        /// <summary>
        /// Releases resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        /// <param name="disposing">Must be true when called from the Dispose() implementation.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
            }
        }
        #endregion
        #endregion

        #region Private methods
        private void InitObjects(string productName)
        {
            string registryBaseKey = string.Empty;
            string registrySubKey = string.Empty;

            try
            {
                // The handle is created only when it is absent, so an existing handle is never
                // replaced.
                if (this.m_registryKeyManager == null)
                {
                    this.m_registryKeyManager = new RegistryKeyHandle();
                }

                this.BaseKey = RegistryHive.LocalMachine;
                this.ProductName = productName;

                // Both output paths are relative to BaseKey. The product subkey is kept for all
                // later access, while the base path is used only for the creation steps below.
                Norrano.WinRegistry.RegistryNorranoKeyPath.Get(productName, true, out registryBaseKey, out registrySubKey);

                this.Subkey = registrySubKey;

                // Pre-check
                if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, registryBaseKey))
                {
                    // Each key is created only when it is missing, the base path before the
                    // product subkey, so keys that already exist are not recreated.
                    m_registryKeyManager.CreateSubKey(this.BaseKey, registryBaseKey);
                }

                if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, registrySubKey))
                {
                    m_registryKeyManager.CreateSubKey(this.BaseKey, registrySubKey);
                }
            }
            catch
            {
                throw;
            }
        }

        private bool CheckEnable(string targetValueName)
        {
            bool retVal = false;

            uint originalValue = 0;

            // Each guard below returns false when a piece is missing: a blank name, no handle, no
            // subkey or no value. Because of this, off is the default for every flag.
            if (string.IsNullOrEmpty(targetValueName) || string.IsNullOrWhiteSpace(targetValueName))
            {
                return retVal;
            }

            if (this.m_registryKeyManager == null)
            {
                return retVal;
            }

            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return retVal;
            }

            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, targetValueName))
            {
                return retVal;
            }

            try
            {
                // A value that exists but is not exactly 1 reads as off, and an exception from the
                // read also gives false.
                m_registryKeyManager.ReadDwordValue(Microsoft.Win32.RegistryHive.LocalMachine, this.Subkey, targetValueName, out originalValue);

                retVal = (originalValue == 1);
            }
            catch (Exception ex)
            {
                retVal = false;
            }

            return retVal;
        }

        private bool Enable(string targetValueName, bool bEnable)
        {
            bool retVal = false;

            uint targetValue = 0;

            // The subkey must already exist. It is never created here, so writes fail if the key
            // was removed after construction.
            if (this.m_registryKeyManager == null)
            {
                return retVal;
            }

            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return retVal;
            }

            try
            {
                // true becomes 1 and false becomes 0, which matches the exact-1 test in
                // CheckEnable.
                targetValue = bEnable ? 1u : 0u;

                m_registryKeyManager.WriteDwordValue(Microsoft.Win32.RegistryHive.LocalMachine, this.Subkey, targetValueName, targetValue);

                retVal = true;
            }

            catch (Exception ex)
            {
                retVal = false;
            }

            return retVal;
        }

        private void RetrieveBackupFilePath(out string pNewBackupFilePath)
        {
            string directoryPath = string.Empty;

            pNewBackupFilePath = string.Empty;

            // Path.GetTempPath depends on the process environment, so a process running under a
            // different account may resolve a different folder and not see this backup.
            directoryPath = Path.GetTempPath();

            pNewBackupFilePath = Path.Combine(directoryPath, TXT_BACKUP_XML_FILE_NAME);
        }
        #endregion
    }
}
