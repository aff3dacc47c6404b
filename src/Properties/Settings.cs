/*
 * Persists the window's seal choices, seal texts and signature titles per user through
 * ApplicationSettingsBase. Each property reads and writes the base indexer under a key that must
 * equal its own name, or the lookup throws. A change takes effect in memory at once but reaches
 * the user's configuration file only when Save is called on Default.
 */
using System.Configuration;

namespace EvraZo.Properties
{
    /// <summary>
    /// The user's values, kept between launches. The view model reads and writes them by name.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized marks this instance so that its indexer locks, and returns the same object,
        /// which is why the cast holds. Default always hands out that one instance.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());
        public static Settings Default { get { return defaultInstance; } }

        /// <summary>
        /// This text is parsed into a bool when no saved value exists, so a first launch starts
        /// with the engineer seal chosen and the surveyor and landscape-architect seals not chosen.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool StoredisEngSeal { get { return (bool)this["StoredisEngSeal"]; } set { this["StoredisEngSeal"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool StoredisSurvSeal { get { return (bool)this["StoredisSurvSeal"]; } set { this["StoredisSurvSeal"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool StoredisLandArchSeal { get { return (bool)this["StoredisLandArchSeal"]; } set { this["StoredisLandArchSeal"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string StoredselTitle { get { return (string)this["StoredselTitle"]; } set { this["StoredselTitle"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string StoredstrSubTitle { get { return (string)this["StoredstrSubTitle"]; } set { this["StoredstrSubTitle"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string StoredstrName1 { get { return (string)this["StoredstrName1"]; } set { this["StoredstrName1"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string StoredstrName2 { get { return (string)this["StoredstrName2"]; } set { this["StoredstrName2"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string StoredstrName3 { get { return (string)this["StoredstrName3"]; } set { this["StoredstrName3"] = value; } }
        /// <summary>
        /// The default prefix belongs to the engineer seal. The tests show the view model swaps it
        /// to S- or LA- when the seal kind changes, keeping the digits.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("E-")]
        public string StoredstrLicenseNo { get { return (string)this["StoredstrLicenseNo"]; } set { this["StoredstrLicenseNo"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string StoredstrTitle1Signature { get { return (string)this["StoredstrTitle1Signature"]; } set { this["StoredstrTitle1Signature"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string StoredstrTitle2Signature { get { return (string)this["StoredstrTitle2Signature"]; } set { this["StoredstrTitle2Signature"] = value; } }
    }
}
