/*
 * Gives typed access to the add-in's user-scoped settings. Each property reads and writes the base
 * class's indexer under its own name and falls back to its DefaultSettingValue when nothing is
 * stored. Code goes through the shared Default instance, where changes stay in memory until Save
 * is called and Reload rereads them, as ConfigurationOptionsForm does.
 */
namespace PrivoLor.Properties
{
    /// <summary>
    /// The add-in's user-scoped settings.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the one instance so that its members can be used from several
        /// threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// This is true until code sets it false, so it reads true on a fresh install or a new
        /// settings file.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UpgradeRequired
        {
            get { return ((bool)(this["UpgradeRequired"])); }
            set { this["UpgradeRequired"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AddInVersion
        {
            get { return ((string)(this["AddInVersion"])); }
            set { this["AddInVersion"] = value; }
        }

        /// <summary>
        /// For G4W this is a mail folder that ConfigurationOptionsForm checks; for the other
        /// product ExternalServiceFactory hands it to SelleNoService.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SitePath
        {
            get { return ((string)(this["SitePath"])); }
            set { this["SitePath"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string G4wDllPath
        {
            get { return ((string)(this["G4wDllPath"])); }
            set { this["G4wDllPath"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Username
        {
            get { return ((string)(this["Username"])); }
            set { this["Username"] = value; }
        }

        /// <summary>
        /// Holds what ConfigurationOptionsForm stores: the Base64 text from Cryptography.Encrypt,
        /// or empty when no password is set.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Password
        {
            get { return ((string)(this["Password"])); }
            set { this["Password"] = value; }
        }

        /// <summary>
        /// Service timeout in milliseconds.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30000")]
        public int ConnectionTimeout
        {
            // The stored value is cast to int, and the default of 30000 means 30 seconds.
            get { return ((int)(this["ConnectionTimeout"])); }
            set { this["ConnectionTimeout"] = value; }
        }
    }
}
