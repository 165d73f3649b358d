/*
 * Window that hosts the frame named WebServices and points it at tutorial content chosen by
 * category. The constructor keeps the controller and category and, once InitializeComponent has
 * built the frame, gives it an online URL computed from the category, a local offline page path,
 * and turns on online mode and animations. RefreshOnlineContent later asks the controller for the
 * required category and renavigates only when it has changed.
 */
using System;
using System.ComponentModel;
using System.Drawing.Text;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using Valletra._3DTutorials.Utils;
using Valletra._3DTutorials.Controller;
using WF = System.Windows.Forms;
using System.Windows.Resources;

namespace Valletra._3DTutorials
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>

    public partial class MainWindow : System.Windows.Window
    {
        #region Private Members
        private readonly IApplicationController _AppController;
        private Valletra._3DTutorials.Controller.TutorialCategory _Category = TutorialCategory.None;
        private string _OnlineContent = string.Empty;
        private string _OfflineContent = string.Empty;
        #endregion Private Members

        #region Constructors
        public MainWindow(IApplicationController ac, Valletra._3DTutorials.Controller.TutorialCategory category)
        {
            _AppController = ac;
            _Category = category;
            
            // WebServices exists only after InitializeComponent has built the XAML tree, so every
            // frame setting must come after this call.
            InitializeComponent();            
            WebServices.OnlineContent = OnlineContent;
            WebServices.OfflineContent = OfflineContent;
            WebServices.EnableOnline = true;
            WebServices.EnableAnimations = true;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The controller is told about the closing before base.OnClosing raises the Closing
            // event.
            _AppController.OnMainWindowClosing();
            base.OnClosing(e);
        }
        #endregion Constructors

        #region Properties
        private string OnlineContent
        {
            get
            {
                // None and PhotoAnyway select the "3dphoto" redirect, and every other category
                // selects "3dvideo"; the URL is recomputed on every read, so the field only holds
                // the last result.
                if (_Category == TutorialCategory.None || _Category == TutorialCategory.PhotoAnyway)
                    _OnlineContent = UtilityFunctions.ComposeRedirectURL("3dphoto");
                else
                    _OnlineContent = UtilityFunctions.ComposeRedirectURL("3dvideo");
                
                return _OnlineContent;
            }
        }

        public string OfflineContent
        {           
            get
            {                
                // An empty value means the cached page was not found yet, so the file check
                // repeats on each read until it exists; after that the found path is kept.
                if (String.IsNullOrEmpty(_OfflineContent))
                {                   
                    // Are we currently offline, but still have a cached Online_WebServices.html file we can load?
                    String strRootOfflinePath = UtilityFunctions.GetOfflineContentPath();
                    if (File.Exists(Path.Combine(strRootOfflinePath, "Online_WebServices.html")))
                        _OfflineContent = Path.Combine(strRootOfflinePath, "Online_WebServices.html");
                    else
                        _OfflineContent = string.Empty;
                }
                 
                return _OfflineContent;
            }
        }

        public bool ShowItAgain
        {
            // A checked box means the window should not be shown again, so the value is inverted.
            get { return !this.CheckboxCtrl.IsChecked.Value; }
        }
        #endregion // Properties  
    
        #region EventHandlers
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }    

        private void RefreshOnlineContent(object obj, EventArgs e)
        {
            if (_Category != _AppController.RequiredCategory)
            {
                // _Category must be updated first because the OnlineContent getter derives the URL
                // from it.
                _Category = _AppController.RequiredCategory;
                WebServices.OnlineContent = OnlineContent;
                WebServices.ResetContent();
            }
        }
        #endregion // EventHandlers
    }  
}
