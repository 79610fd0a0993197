namespace TALRANIA.Net.Wpf.Properties
{
    /// <summary>
    /// The application settings. MainWindow reads them as defaults for the values kept in the
    /// data folder (LastWS.txt, paramPINIdleLogout.txt, IsShowNotif.txt, IsConfirmOrder.txt) and
    /// saves the last workspace back into LastWS.
    /// </summary>
    internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance =
            (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        /// <summary>
        /// The workspace opened at start. 3 to 6 are the WS06 workspaces.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("3")]
        public int LastWS
        {
            get => (int)this["LastWS"];
            set => this["LastWS"] = value;
        }

        /// <summary>
        /// Minutes without input before the PIN session is logged out.
        /// </summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("5")]
        public int idletime => (int)this["idletime"];

        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool IsShowNotif => (bool)this["IsShowNotif"];

        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool IsConfirmOrder => (bool)this["IsConfirmOrder"];
    }
}
