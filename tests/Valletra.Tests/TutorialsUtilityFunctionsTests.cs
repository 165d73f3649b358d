using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using Valletra._3DTutorials.Utils;
using Xunit;

namespace Valletra.Tests
{
    /// <summary>
    /// The rules that 3D Tutorials' start and page choice rest on.
    /// </summary>
    [Collection(ProgramCollection.Name)]
    public class TutorialsUtilityFunctionsTests
    {
        [Fact]
        public void RedirectUrlCarriesProductLanguageTypeAndTla()
        {
            UtilityFunctions.Initialize(new TestSettings());

            string url = UtilityFunctions.ComposeRedirectURL("3dphoto");

            // Worked example: ProdID 4242 gives PROD=4242, BuildLang ESN gives LANG=ESP, and TLA
            // "OEM X" is escaped to OEM%20X. The serial is empty and trial is 1 here.
            Assert.Equal("http://redirect2.example/RedirectServer/default.aspx?SRNM=&PROD=4242&LANG=ESP&type=tutorial&TLA=OEM%20X&trial=1", url);
        }

        [Theory]
        [InlineData("ESN", "es-ES")]
        [InlineData("PTB", "pt-BR")]
        [InlineData("XYZ", "")]
        [InlineData("", "")]
        public void BuildLanguageMapsToCulture(string lang, string culture)
        {
            Assert.Equal(culture, UtilityFunctions.TranslateLangToCulture(lang));
        }

        [Fact]
        public void OfflineContentFallsBackToTheRootWithoutACultureFolder()
        {
            // The root sits beside the entry assembly, which is the test host here, and de-DE has
            // no subfolder there.
            string root = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "OfflineContent");
            CultureInfo saved = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                Assert.Equal(root, UtilityFunctions.GetOfflineContentPath());
            }
            finally
            {
                // Restored because the thread may run other tests afterwards.
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }

        [Fact]
        public void ProductNameDefaultsWithoutCertificateAndIsRecorded()
        {
            Assert.Equal("Valletra Creator 2011", UtilityFunctions.ProductName);
            // Reading ProductName also records it under CurrentUser. The fixture's Dispose removes
            // it.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ProgramFixture.PreferenceKey))
            {
                Assert.Equal("Valletra Creator 2011", key.GetValue("ProductName"));
            }
        }

        [Fact]
        public void LaunchPermissionIsRefused()
        {
            // Refused permission counts as CorruptInstall and leaves no trial and no key.
            Assert.Equal(UtilityFunctions.LaunchException.CorruptInstall, UtilityFunctions.CheckPermissionToLaunch());
            Assert.Equal(UtilityFunctions.TrialValue.NoTrial, UtilityFunctions.TrialState);
            Assert.True(string.IsNullOrEmpty(UtilityFunctions.CDKey));
        }
    }
}
