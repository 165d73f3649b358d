using System.Configuration;

namespace Valletra.Tests
{
    /// <summary>
    /// The settings that the programs' UtilityFunctions read, with the programs' defaults. The
    /// programs' own Settings classes can't be built in Mono's test host: their assemblies carry
    /// WPF attributes that Mono can't load.
    /// </summary>
    public class TestSettings : ApplicationSettingsBase
    {
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FirstLaunchDate
        {
            get { return (string)this["FirstLaunchDate"]; }
            set { this["FirstLaunchDate"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsFirstLaunch
        {
            get { return (bool)this["IsFirstLaunch"]; }
            set { this["IsFirstLaunch"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RegistrationURL
        {
            get { return (string)this["RegistrationURL"]; }
            set { this["RegistrationURL"] = value; }
        }
    }
}
