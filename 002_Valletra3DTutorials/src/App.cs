/*
 * Starts the WPF tutorial viewer. It reads the first command-line argument to choose a tutorial
 * category and exits early if saved settings say not to show that category again or if another
 * copy is already running. Otherwise it sets the UI culture, hands the settings to
 * UtilityFunctions and opens the main window. The chosen category is stored in the user settings
 * rather than in a field, so RequiredCategory saves on every set and reloads on every get.
 * OnMainWindowClosing copies the main window's ShowItAgain value back for the Photo and Video
 * categories and then saves all settings.
 */
using System;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using Microsoft.Win32;

using Valletra._3DTutorials.Controller;
using Valletra._3DTutorials.Utils;


namespace Valletra._3DTutorials
{
    public partial class App : Application, IApplicationController
    {
        #region Startup
        protected override void OnStartup( StartupEventArgs e )
        {
            // Only the first argument is examined, matched case-insensitively against the enum
            // names, so "video" selects Video; an unknown argument, or none, leaves
            // RequiredCategory as it was last saved.
            if ( e.Args.Length > 0 )
            {
                if ( string.Compare( e.Args[0], TutorialCategory.Photo.ToString(), true) == 0 )
                {
                    // exit early, if we don't want to show the tutorial at this time
                    if (!Valletra._3DTutorials.Properties.Settings.Default.ShowItAgainOnPhoto)
                    {
                        // Shutdown followed by return ends startup before the single-instance
                        // check, so no window is ever created in this case.
                        Shutdown();
                        return;
                    }
                    RequiredCategory = TutorialCategory.Photo;
                }
                else if ( string.Compare(e.Args[0], TutorialCategory.Video.ToString(), true) == 0 )
                {
                    // exit early, if we don't want to show the tutorial at this time
                    if (!Valletra._3DTutorials.Properties.Settings.Default.ShowItAgainOnVideo)
                    {
                        Shutdown();
                        return;
                    }
                    RequiredCategory = TutorialCategory.Video;
                }
                else if (string.Compare(e.Args[0], TutorialCategory.PhotoAnyway.ToString(), true) == 0 )
                {
                    // The Anyway categories skip the show-again checks, so the tutorial opens even
                    // after the user turned it off for that category.
                    RequiredCategory = TutorialCategory.PhotoAnyway;
                }
                else if (string.Compare(e.Args[0], TutorialCategory.VideoAnyway.ToString(), true) == 0)
                {
                    RequiredCategory = TutorialCategory.VideoAnyway;
                }
            }

            // Singleton
            //
            var singleInstance = new SingleInstance(); 
            // Another process created the mutex first, so that process's window is brought forward
            // and this process exits without showing anything.
            if ( !singleInstance.IsSingleInstance )
            {
                singleInstance.ActivateRunningInstance();
                Shutdown();
                return;     // exit out
            }

            // Culture is applied before MainWindow is constructed so the window's elements and
            // localized resources pick up the chosen language.
            InitializeCulture();

            UtilityFunctions.Initialize(Valletra._3DTutorials.Properties.Settings.Default);

            TraceOut.Info("Creating and Showing splash window at {0}", System.DateTime.Now.ToLongTimeString());

            // Stamps the first launch date in settings if it has never been recorded.
            Initialize();

            base.MainWindow = new MainWindow(this, RequiredCategory);
            base.MainWindow.Show();
        }


        public void OnMainWindowClosing()
        {
            // The type test guards the casts below; settings are still saved when the main window
            // is of another type.
            if (this.MainWindow is MainWindow)
            {
                switch (RequiredCategory)
                {
                    case TutorialCategory.Photo:
                        Valletra._3DTutorials.Properties.Settings.Default.ShowItAgainOnPhoto = ((MainWindow)this.MainWindow).ShowItAgain;
                        break;

                    case TutorialCategory.Video:
                        Valletra._3DTutorials.Properties.Settings.Default.ShowItAgainOnVideo = ((MainWindow)this.MainWindow).ShowItAgain;
                        break;

                    // The Anyway categories leave both flags untouched, so forcing the tutorial
                    // open does not change the user's saved choice.
                    default:
                        break;
                }
            }
            Valletra._3DTutorials.Properties.Settings.Default.Save();
        }


        /// <summary>
        /// Each read calls Reload, which replaces in-memory setting values with the saved ones, so
        /// any other setting changed but not yet saved is lost when this is read; each set saves
        /// immediately.
        /// </summary>
        public TutorialCategory RequiredCategory
        {
            get
            {
                Valletra._3DTutorials.Properties.Settings.Default.Reload(); 
                return (TutorialCategory)Valletra._3DTutorials.Properties.Settings.Default.RequiredCategory;
            }
            set
            {
                Valletra._3DTutorials.Properties.Settings.Default.RequiredCategory = (int)value;
                Valletra._3DTutorials.Properties.Settings.Default.Save();
            }
        }

        private void InitializeCulture()
        {
            // Makes every WPF element default to CurrentCulture for its Language, which drives
            // formatting in bindings; WPF accepts this override only once per type, so this method
            // must run only once per process.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                  typeof(FrameworkElement),
                  new FrameworkPropertyMetadata(
                        XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

            string userprefculture = string.Empty;
            // A machine-wide culture preference in HKLM wins over the build language; a missing
            // key or a non-string value falls through to the next step.
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(UtilityFunctions.RegistryPrefRootKey);
            if ( regKey != null )
            {
                userprefculture = regKey.GetValue(UtilityFunctions.RegistryCultureKey) as string;
                regKey.Close();
            }

            if ( string.IsNullOrEmpty(userprefculture) )
            {
                // For example, a BuildLang of "ITA" gives "it-IT"; an unlisted code gives an empty
                // string and the UI culture is left unchanged.
                userprefculture = UtilityFunctions.TranslateLangToCulture(UtilityFunctions.BuildLang);
            }

            if ( !string.IsNullOrEmpty(userprefculture) )
            {
                // Only the UI culture, which controls resource lookup, is changed here; an
                // unrecognized culture name in the registry makes this constructor throw.
                CultureInfo ci = new CultureInfo(userprefculture);
                Thread.CurrentThread.CurrentUICulture = ci;
            }
        }
        #endregion Startup


        #region HomePermits, trial and EULA management
        void Initialize()
        {
            // The date is written only once: after it is saved the string is non-empty and this
            // block is skipped on later runs.
            if ( string.IsNullOrEmpty(Valletra._3DTutorials.Properties.Settings.Default.FirstLaunchDate) )
            {
                Valletra._3DTutorials.Properties.Settings.Default.FirstLaunchDate = DateTime.Now.ToString();
                Valletra._3DTutorials.Properties.Settings.Default.IsFirstLaunch = false;
                Valletra._3DTutorials.Properties.Settings.Default.Save();
            }
        }


        void PromptUserToBuy()
        {
            // Yes hands the composed URL to the shell's default handler; No does nothing. The
            // empty id passed below only appears in the trace output.
            if ( MessageBox.Show(Valletra._3DTutorials.Properties.Resources.App_TrialOverMessage, UtilityFunctions.ProductName, MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes )
            {
                System.Diagnostics.Process.Start(UtilityFunctions.ComposeRedirectURL( "" ) );
            }
        }
        #endregion HomePermits, trial and EULA management
    }
}
