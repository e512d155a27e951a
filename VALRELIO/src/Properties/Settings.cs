/*
 * Exposes the program's settings through the single Default instance. The backup folder is
 * user-scoped and can be changed; the image counts are application-scoped and read-only at run
 * time. Each property reads the settings indexer under its own name, and the default strings are
 * converted to the property types, so "11" becomes the int 11.
 */
using System.Configuration;

namespace VALRELIO.Properties
{
    /// <summary>
    /// The program's settings, read from its config file or else their defaults: the folder of
    /// database backups and the least number of images each test image folder must hold.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads and writes from several threads are
        /// serialized.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Each indexer key must equal its property name. A mismatch fails at run time, not at
        /// compile time.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Backups")]
        public string ValrelioBackupFolder
        {
            get { return (string)this["ValrelioBackupFolder"]; }
            set { this["ValrelioBackupFolder"] = value; }
        }

        /// <summary>
        /// Application-scoped settings have no setter. Only the config file can change them, and a
        /// value there replaces the default.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("11")]
        public int WmtInstructionsImageCount
        {
            get { return (int)this["WmtInstructionsImageCount"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("40")]
        public int WmtListPresentationImageCount
        {
            get { return (int)this["WmtListPresentationImageCount"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("120")]
        public int WmtIRDRImageCount
        {
            get { return (int)this["WmtIRDRImageCount"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("180")]
        public int WmtMCImageCount
        {
            get { return (int)this["WmtMCImageCount"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("40")]
        public int WmtPAImageCount
        {
            get { return (int)this["WmtPAImageCount"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("40")]
        public int WmtFRImageCount
        {
            get { return (int)this["WmtFRImageCount"]; }
        }
    }
}
