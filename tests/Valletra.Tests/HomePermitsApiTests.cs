using System;
using System.Collections;
using HomePermitsManaged;
using Xunit;

namespace Valletra.Tests
{
    /// <summary>
    /// HomePermitsAPI over the licence stand-in, which refuses everything.
    /// </summary>
    public class HomePermitsApiTests
    {
        /// <summary>
        /// A new instance per test, so no refused call leaves state behind for the next test.
        /// </summary>
        private readonly HomePermitsAPI _HomePermits = new HomePermitsAPI();

        [Fact]
        public void PermissionToLaunchIsRefusedAndNoKeyComesBack()
        {
            ValletraKeyClass key = new ValletraKeyClass();

            // A refused launch must leave the key object empty: Key stays "" and ProductID stays
            // -1. A later GetCDKeyManaged call also finds no key.
            emHomePermitsReturnCode rc = _HomePermits.PermissionToLaunchManaged("PHOTOCREATOR3D_10", true, IntPtr.Zero, key, false);

            Assert.Equal(emHomePermitsReturnCode.eNoPrivilege, rc);
            Assert.Equal("", key.Key);
            Assert.Equal(-1, key.ProductID);
            Assert.False(_HomePermits.GetCDKeyManaged("PHOTOCREATOR3D_10", key));
            Assert.Equal("", key.Key);
        }

        [Fact]
        public void CertificateLookupsFindNoGuidAndKeepTheDefaultValue()
        {
            ArrayList guids = new ArrayList();
            // With no certificate, nothing is added to the list that is passed in.
            _HomePermits.GetLocalGUIDsManaged(guids);
            Assert.Empty(guids);

            // Failed lookups return 0 or false and leave the ref arguments unchanged, so a caller
            // can preset its default.
            string value = "default";
            Assert.Equal(0, _HomePermits.GetValueManaged("{guid}", "Core_ApplicationTitleBarString", ref value));
            Assert.Equal("default", value);

            string suiteGuid = "g";
            string suiteKey = "k";
            Assert.False(_HomePermits.GetSuiteGUIDAndSuiteCDKeyManaged("PHOTOCREATOR3D_10", ref suiteGuid, ref suiteKey));
            Assert.Equal("g", suiteGuid);
            Assert.Equal("k", suiteKey);
        }
    }
}
