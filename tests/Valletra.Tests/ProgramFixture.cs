using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace Valletra.Tests
{
    /// <summary>
    /// What the programs find on a machine where they are installed, set up before any test: the
    /// build values they read from the machine's preference key (Mono emulates the registry),
    /// removed again with what the tests wrote there, and the resource reader of 001's
    /// resources, which the program finds through its binding redirect.
    /// </summary>
    public sealed class ProgramFixture : IDisposable
    {
        public const string PreferenceKey = @"SOFTWARE\Valletra\PhotoCreator3D\Preference";
        public const int ProductID = 4242;
        public const string BuildLang = "ESN";
        public const string TLA = "OEM X";
        public const string BuildNumber = "10.0.1234";

        public ProgramFixture()
        {
            AppDomain.CurrentDomain.AssemblyResolve += ResolveResourceReader;
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(PreferenceKey))
            {
                key.SetValue("ProdID", ProductID, RegistryValueKind.DWord);
                key.SetValue("BuildLang", BuildLang);
                key.SetValue("BuildOEM", TLA);
                key.SetValue("BuildNumber", BuildNumber);
            }
        }

        private static Assembly ResolveResourceReader(object sender, ResolveEventArgs args)
        {
            if (new AssemblyName(args.Name).Name != "System.Resources.Extensions")
            {
                return null;
            }
            return Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(typeof(ProgramFixture).Assembly.Location), "System.Resources.Extensions.dll"));
        }

        public void Dispose()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= ResolveResourceReader;
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Valletra", false);
            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Valletra", false);
        }
    }

    [CollectionDefinition(Name)]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
        public const string Name = "Program";
    }
}
