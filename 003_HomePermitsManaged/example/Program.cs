using System;
using HomePermitsManaged;

namespace HomePermitsExample
{
    /// <summary>
    /// Asks the licence library what the programs ask at start-up and prints each answer.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            HomePermitsAPI homePermits = new HomePermitsAPI();

            ValletraKeyClass key = new ValletraKeyClass();
            emHomePermitsReturnCode launch = homePermits.PermissionToLaunchManaged("PHOTOCREATOR3D_10", true, IntPtr.Zero, key, false);
            Console.WriteLine("Permission to launch PHOTOCREATOR3D_10: {0} ({1}), key \"{2}\"", launch, (uint)launch, key.Key);

            emFeatureEnabledState feature = homePermits.IsFeatureEnabledManaged("Core_CheckPermissionToLaunch");
            Console.WriteLine("Feature Core_CheckPermissionToLaunch: {0}", feature);

            emHomePermitsReturnCode codec = homePermits.CodecPermissionManaged(emValletraCodec.eMPEG2);
            Console.WriteLine("Codec permission for eMPEG2: {0} ({1})", codec, (uint)codec);
        }
    }
}
