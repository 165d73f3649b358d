using System;
using Valletra.Create3DPhotoViewer.Models;
using Valletra.Create3DPhotoViewer.Properties;
using Valletra.Create3DPhotoViewer.Utils;
using Valletra.Create3DPhotoViewer.ViewModels;
using Xunit;

namespace Valletra.Tests
{
    /// <summary>
    /// Create 3D Photo Viewer behind its licence: the key, the launch permission, the certificate
    /// values, the redirect links and the splash's build info.
    /// </summary>
    [Collection(ProgramCollection.Name)]
    public class ViewerLicenceTests
    {
        public ViewerLicenceTests()
        {
            // xUnit builds a new instance per test, so every test starts from these settings. They
            // appear in the URL as fld=2026-01-02&fl=False.
            UtilityFunctions.Initialize(new TestSettings { FirstLaunchDate = "2026-01-02", IsFirstLaunch = false });
        }

        [Fact]
        public void EnteredProductKeyIsRefused()
        {
            EnterKeyCtrlViewModel vm = new EnterKeyCtrlViewModel(null);

            vm.OnKeyEntered("AB-CDEFG-HIJKL-MNOPQ");

            Assert.True(vm.IsActivateBtnClicked);
            Assert.False(vm.IsActivationSuccess);
            Assert.Equal(Resources.FirstRunScreen_ActivateError, vm.ActivationComment);
        }

        [Fact]
        public void ProductStatusAndActivationRefuseEveryKey()
        {
            // The empty key and a well-formed one are both Invalid under the refusing licence.
            Assert.Equal(UtilityFunctions.ProductStatus.Invalid, UtilityFunctions.CheckProductStatus(string.Empty));
            Assert.Equal(UtilityFunctions.ProductStatus.Invalid, UtilityFunctions.CheckProductStatus("AB-CDEFG-HIJKL-MNOPQ"));
            Assert.False(UtilityFunctions.ActivateProduct("AB-CDEFG-HIJKL-MNOPQ"));
        }

        [Fact]
        public void RedirectUrlCarriesEveryField()
        {
            string url = UtilityFunctions.ComposeRedirectURL("AB CD", UtilityFunctions.RedirectType.feedback);

            // sysl follows the machine's UI culture, so it is taken from CurrentUICultureLCID
            // rather than fixed. Unlike 3D Tutorials, trial is 0 and EXTEND1 carries the product
            // code.
            Assert.Equal("http://redirect.example/links.aspx?SRNM=AB%20CD&PROD=4242&LANG=ESP&type=feedback&EXTEND1=PHOTOCREATOR3D_10&TLA=OEM%20X&trial=0"
                + "&sysl=" + UtilityFunctions.CurrentUICultureLCID + "&Build=10.0.1234&fld=2026-01-02&fl=False", url);
            // Without a type, the link defaults to buy.
            Assert.Contains("?SRNM=AB%20CD&", UtilityFunctions.ComposeRedirectURL("AB CD"));
            Assert.Contains("&type=buy&", UtilityFunctions.ComposeRedirectURL("AB CD"));
            // The purchase link sends an empty serial and type Buy3d.
            Assert.Contains("?SRNM=&PROD=4242&LANG=ESP&type=Buy3d&", UtilityFunctions.GetPurchaseGlassOnlineContent());
        }

        [Fact]
        public void RefusedLaunchPermissionCountsAsCorruptInstall()
        {
            Assert.Equal(CertificateData.LaunchException.CorruptInstall, CertificateData.CheckPermissionToLaunch(true));
            Assert.Equal(CertificateData.TrialValue.NoTrial, CertificateData.TrialState);
            Assert.True(string.IsNullOrEmpty(CertificateData.CDKey));
        }

        [Fact]
        public void CertificateValuesFallBackWithoutCertificate()
        {
            // The fallback name differs from 3D Tutorials' "Valletra Creator 2011".
            Assert.Equal("Valletra 3D Photo Creator", CertificateData.ProductName);
            Assert.Equal("fallback", CertificateData.GetCertificateString("Core_Anything", "fallback"));
            Assert.True(CertificateData.GetCertificateBool("Core_Anything", true));
            Assert.False(CertificateData.IsFeatureEnabled("SAR_UpdateManager"));
            Assert.False(CertificateData.UpdateManagerEnabled);
            Assert.Equal(string.Empty, CertificateData.UserLanguage);
        }

        [Fact]
        public void SplashShowsBuildNumberAndTla()
        {
            // BuildNumber and TLA from the preference key, joined by ", ".
            Assert.Equal("10.0.1234, OEM X", new Splash().BuildInfo);
        }
    }
}
