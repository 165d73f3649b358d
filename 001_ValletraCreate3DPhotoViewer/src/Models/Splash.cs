/*
 * Gathers what a splash screen shows and how long it must stay: a build label, an image path that
 * depends on the build language, and a minimum display time counted from SplashStarted. The
 * constructor does all setup, and callers then call SplashStarted and poll RemainingDisplayTime.
 */
namespace Valletra.Create3DPhotoViewer.Models
{
    using System;
    using System.IO;
    using System.Reflection;
    using Valletra.Create3DPhotoViewer.Utils;

    public class Splash : ISplash
    {
        private long _StartTime;

        public Splash()
        {
            string appBuildNumber = UtilityFunctions.BuildNumber;
            string tla = UtilityFunctions.TLA;

            // The label is "Unknown" without a build number, and the TLA is appended after a comma
            // only when both values exist.
            if (string.IsNullOrEmpty(appBuildNumber))
            {
                BuildInfo = "Unknown";
            }
            else if (string.IsNullOrEmpty(tla))
            {
                BuildInfo = appBuildNumber;
            }
            else
            {
                BuildInfo = appBuildNumber + ", " + tla;
            }

            UTrace.TraceOut.Info("App BuildInfo: {0}", BuildInfo);

            MinDisplayTime = Constants.DefaultMinSplashDisplayTime;    // Splash shouldn't need to wait much - 3 seconds while things start up
            SetupImagePath();
        }

        #region ISplash Members

        public void SplashStarted()
        {
            _StartTime = DateTime.Now.Ticks;
        }


        #endregion

        /// <summary>
        /// Prefers Splash.png in the BuildLang subfolder of the entry assembly's folder, then
        /// Splash.png in that folder itself, then a fixed relative path.
        /// </summary>
        private void SetupImagePath()
        {
            string imagePath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), UtilityFunctions.BuildLang);

            if (File.Exists(Path.Combine(imagePath, "Splash.png")))
            {
                imagePath = Path.Combine(imagePath, "Splash.png");
            }
            else
            {
                imagePath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Splash.png");
            }

            if (File.Exists(imagePath))
            {
                ImagePath = imagePath;
            }
            else
            {
                ImagePath = "\\Private\\Art\\Splash.png";
            }
        }

        public string BuildInfo { get; private set; }

        public string ImagePath { get; private set; }

        public long MinDisplayTime { get; set; }

        public long RemainingDisplayTime
        {
            // Works in ticks: with MinDisplayTime 30,000,000 and 10,000,000 elapsed this gives
            // 20,000,000, and it clamps at 0; before SplashStarted the start time is 0, so the
            // result is 0.
            get { return Math.Max(MinDisplayTime - (DateTime.Now.Ticks - _StartTime), 0); }
        }
    }
}
