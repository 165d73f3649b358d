/*
 * Drives the product-registration view model through its register command and checks the flags and
 * error tip it sets. The constructor hands each test's own settings to UtilityFunctions before any
 * view model is built. Dispose clears WININET_CONNECTED so the next test starts without it. Tests
 * that expect online behaviour set that variable to "1". The service test also runs a local
 * RegistrationServer on a free loopback port and reads back the file it writes.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Valletra.Create3DPhotoViewer.Properties;
using Valletra.Create3DPhotoViewer.Utils;
using Valletra.Create3DPhotoViewer.ViewModels;
using Xunit;

namespace Valletra.Tests
{
    /// <summary>
    /// Online registration through the registration control's view model, offline, online with
    /// empty fields, and against the registration stand-in.
    /// </summary>
    [Collection(ProgramCollection.Name)]
    public class ViewerRegistrationTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets fresh settings; only
        /// the service test changes RegistrationURL here.
        /// </summary>
        private readonly TestSettings _Settings = new TestSettings();

        public ViewerRegistrationTests()
        {
            UtilityFunctions.Initialize(_Settings);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WININET_CONNECTED", null);
        }

        /// <summary>
        /// Both names are filled in, so only the e-mail address decides whether field validation
        /// passes.
        /// </summary>
        private static RegisterProductCtrlViewModel Form(string email)
        {
            return new RegisterProductCtrlViewModel(null) { FirstName = "Ann", LastName = "Lee", MailAddress = email };
        }

        [Fact]
        public void OfflineRegistrationFailsWithTheNoConnectionTip()
        {
            // WININET_CONNECTED is left unset here, and the test expects the command to stop with
            // the no-connection tip rather than check fields.
            RegisterProductCtrlViewModel vm = Form("ann@example.org");

            vm.RegisterCommand.Execute(null);

            Assert.False(vm.IsRegisterSuccess);
            Assert.True(vm.IsFieldNotCorrect);
            Assert.Equal(Resources.RegisterCtrl_NoInternetConnection, vm.ErrorTip);
        }

        [Fact]
        public void EmptyNamesAreFlaggedInTheErrorTip()
        {
            Environment.SetEnvironmentVariable("WININET_CONNECTED", "1");
            RegisterProductCtrlViewModel vm = new RegisterProductCtrlViewModel(null) { MailAddress = "ann@example.org" };

            vm.RegisterCommand.Execute(null);

            Assert.True(vm.IsFirstNameNotCorrect);
            Assert.True(vm.IsLastNameNotCorrect);
            Assert.False(vm.IsMailNotCorrect);
            Assert.False(vm.IsRegisterSuccess);
            // Both missing names are joined with ", " in first-then-last order and formatted into
            // one tip; the valid address is left out of it.
            Assert.Equal(string.Format(Resources.RegisterCtrl_FieldsError, Resources.RegisterCtrl_FirstNameLowercase + ", " + Resources.RegisterCtrl_LastNameLowercase), vm.ErrorTip);
        }

        [Fact]
        public void RegistrationServiceRefusesABadEmailAndRecordsAGoodOne()
        {
            Environment.SetEnvironmentVariable("WININET_CONNECTED", "1");
            // Binding to port 0 lets the OS pick a free port; the listener is stopped at once so
            // the server can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string file = Path.GetTempFileName();
            _Settings.RegistrationURL = "http://127.0.0.1:" + port + "/";
            RegistrationServer.RegistrationServer server = new RegistrationServer.RegistrationServer(_Settings.RegistrationURL, file);
            try
            {
                // Created before either registration so the test can watch its Shown flag change
                // with each outcome.
                BuyNowCtrlViewModel buyNow = new BuyNowCtrlViewModel(null);

                RegisterProductCtrlViewModel bad = Form("ann.example.org");
                bad.RegisterCommand.Execute(null);
                Assert.True(bad.IsMailNotCorrect);
                Assert.False(bad.IsRegisterSuccess);
                Assert.True(buyNow.Shown);

                RegisterProductCtrlViewModel good = Form("ann@example.org");
                good.RegisterLocation = "Russia";
                good.RegisterCommand.Execute(null);
                Assert.False(good.IsMailNotCorrect);
                Assert.True(good.IsRegisterSuccess);
                Assert.False(buyNow.Shown);

                // The file must hold exactly one tab-separated line, so the refused address left
                // no record; "Russia" is stored as "RU".
                Assert.Equal(new[] { "ann@example.org", "Ann", "Lee", "RU", "4242", "ESN" }, File.ReadAllLines(file).Single().Split('\t'));
            }
            finally
            {
                // Runs even when an assertion fails, so the server is stopped and the temp file
                // removed.
                server.Stop();
                File.Delete(file);
            }
        }

        [Fact]
        public void RegisterLocationFollowsTheBuildLanguage()
        {
            RegisterProductCtrlViewModel vm = new RegisterProductCtrlViewModel(null);

            Assert.Equal("Spain", vm.RegisterLocation);
            // Comparing the list with its own culture-ordered copy checks that it is already
            // sorted.
            Assert.Equal(vm.CountryRegionItems.OrderBy(c => c, StringComparer.CurrentCulture), vm.CountryRegionItems);
        }
    }
}
