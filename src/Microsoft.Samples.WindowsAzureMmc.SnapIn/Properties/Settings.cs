/*
 * Reads the storage connection settings from the application configuration and falls back to the
 * development storage values in the attributes when the configuration gives none. All five
 * settings are application-scoped, so they have getters only. Default is the one synchronized
 * instance that AzureSnapIn reads when it builds its host.
 */
namespace Microsoft.Samples.WindowsAzureMmc.SnapIn.Properties
{
    using System.Configuration;

    /// <summary>
    /// The storage account the snap-in manages; by default the development storage on this machine
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("devstoreaccount1")]
        public string Account
        {
            get { return (string)this["Account"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==")]
        public string Key
        {
            get { return (string)this["Key"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseDevelopmentStorage
        {
            // The settings base class converts the default text True into a bool, which this cast
            // then requires.
            get { return (bool)this["UseDevelopmentStorage"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:10000")]
        public string BlobServiceUrl
        {
            // AzureSnapIn passes this and QueueServiceUrl to new Uri, so both must be absolute
            // addresses.
            get { return (string)this["BlobServiceUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:10001")]
        public string QueueServiceUrl
        {
            get { return (string)this["QueueServiceUrl"]; }
        }
    }
}
