using System;
using Microsoft.Win32;
using Xunit;

namespace Valletra.Tests
{
    /// <summary>
    /// Writes the build values that both programs read from the machine's preference key (Mono
    /// emulates the registry) before any test reads them, and removes what the tests wrote.
    /// </summary>
    public sealed class RegistryFixture : IDisposable
    {
        public const string PreferenceKey = @"SOFTWARE\Valletra\PhotoCreator3D\Preference";
        public const int ProductID = 4242;
        public const string BuildLang = "ESN";
        public const string TLA = "OEM X";
        public const string BuildNumber = "10.0.1234";

        public RegistryFixture()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(PreferenceKey))
            {
                key.SetValue("ProdID", ProductID, RegistryValueKind.DWord);
                key.SetValue("BuildLang", BuildLang);
                key.SetValue("BuildOEM", TLA);
                key.SetValue("BuildNumber", BuildNumber);
            }
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Valletra", false);
            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Valletra", false);
        }
    }

    [CollectionDefinition(Name)]
    public class RegistryCollection : ICollectionFixture<RegistryFixture>
    {
        public const string Name = "Registry";
    }
}
