using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using System.Runtime.InteropServices;
using System.Diagnostics.Contracts;


namespace Valletra._3DTutorials.CustomControls
{
    /// <summary>
    /// The template must supply parts with these exact names. A missing part leaves its field null,
    /// and every use below is guarded against that.
    /// </summary>
    [TemplatePart(Name = "PART_WebBrowser", Type = typeof(System.Windows.Forms.WebBrowser))]
    [TemplatePart(Name = "PART_FormsHost", Type = typeof(System.Windows.Forms.Integration.WindowsFormsHost))]
    [TemplatePart(Name = "PART_FormsHostBorder", Type = typeof(System.Windows.Controls.Border))]
    [TemplatePart(Name = "PART_SpinnerImage", Type = typeof(System.Windows.Controls.Image))]
    [TemplatePart(Name = "PART_WebBrowserGrid", Type = typeof(System.Windows.Controls.Grid))]
    [TemplatePart(Name = "PART_BackgroundRectangle", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "PART_WebStoryboard", Type = typeof(System.Windows.Media.Animation.Storyboard))]
    public class WebContentFrame : System.Windows.Controls.Control
    {
        #region Dependency Properties

        /// <summary>
        /// Read only once, in InitializeWebBrowser. It must therefore be set before the template is
        /// applied; the constructor resets it to false.
        /// </summary>
        public static DependencyProperty ScaleDPISettingProperty = DependencyProperty.Register("ScaleDPISetting", typeof(bool), typeof(WebContentFrame));

        public static DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(int), typeof(WebContentFrame));

        public static DependencyProperty OnlineContentProperty = DependencyProperty.Register("OnlineContent", typeof(string), typeof(WebContentFrame));

        public static DependencyProperty OfflineContentProperty = DependencyProperty.Register("OfflineContent", typeof(string), typeof(WebContentFrame));

        /// <summary>
        /// Changing this before the template is applied only stores the value. WebGrid_Loaded and
        /// ResetContent read it later.
        /// </summary>
        public static DependencyProperty EnableAnimationsProperty = DependencyProperty.Register("EnableAnimations", typeof(bool), typeof(WebContentFrame),
                                                                                                new PropertyMetadata(new PropertyChangedCallback(OnEnableAnimationsChanged)));

        /// <summary>
        /// Each change reloads the content through ResetContent. Before the template is applied,
        /// that call does nothing because no browser exists yet.
        /// </summary>
        public static DependencyProperty EnableOnlineProperty = DependencyProperty.Register("EnableOnline", typeof(bool), typeof(WebContentFrame),
                                                                                            new PropertyMetadata(new PropertyChangedCallback(OnEnableOnlineChanged)));

        // Determines whether we should show the WindowsFormsHost containing the WebBrowser control.
        // We don't want to show the WB control until it has successfully navigated to a web page.
        public static DependencyProperty ShowWebControlProperty = DependencyProperty.Register("ShowWebControl", typeof(bool), typeof(WebContentFrame),
                                                                                            new PropertyMetadata(new PropertyChangedCallback(OnShowWebControlChanged)));
        #endregion Dependency Properties

        #region Win32 Imports

        /// <summary>
        /// The last two arguments are the width and height of the corner ellipse. So CornerRadius
        /// 10 gives corners that curve over 5 pixels.
        /// </summary>
        [DllImport("GDI32.DLL", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto, SetLastError = false)]
        private static extern int CreateRoundRectRgn(int x1, int y1, int x2, int y2, int x3, int y3);

        /// <summary>
        /// Once SetWindowRgn succeeds, the system owns the region, so the handle must not be
        /// deleted or reused afterwards.
        /// </summary>
        [DllImport("user32.DLL", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto, SetLastError = false)]
        private static extern int SetWindowRgn(int hWnd, int hRgn, int bRedraw);

        #endregion Win32 Imports

        #region Private Members
        // Has the navigation to the Online_WebServices.html failed meaning we are offline
        private bool _NavigationFailed = false;

        // The WindowsFormsHost doesn't fully support transparency or layouts,
        // so to use the Web control in WPF, we will host it and its border in a WindowsFormsHost in the style
        private System.Windows.Forms.WebBrowser _WebBrowser;
        private System.Windows.Controls.Grid _WebGrid;
        private System.Windows.Forms.Integration.WindowsFormsHost _WebWindowsFormsHost;
        private System.Windows.Controls.Border _WebWindowsFormsHostBorder;
        private System.Windows.Media.Animation.Storyboard _WebStoryboard;
        private System.Windows.Shapes.Rectangle _BackgroundRectangle;
        private System.Windows.Controls.Image _SpinnerImage;

        // These variables are used to determine if we need to re-render the WindowsFormsHost because it doesn't automatically handle this
        // when it isn't hosted in an AdornerDecorator or another window.
        private Size _LastRenderSize;
        /// <summary>
        /// Position is measured relative to the main window. Moving the whole window does not count
        /// as a change; only moves inside it do.
        /// </summary>
        private Point _LastRenderPoint;
        private System.Windows.Threading.DispatcherTimer _RepaintTimer;

        private System.Windows.Media.Animation.RepeatBehavior _AnimationsEnabledRepeat = RepeatBehavior.Forever;

        private bool _ShowScrollbars;
        private double _FrameBorderThickNess;
        private Brush _FrameBorderBrush;
        private CornerRadius _FrameBorderCornerRadius;
        private double _FrameBorderOpacity;
        #endregion Private Members

        #region Constructors

        static WebContentFrame()
        {
            // Override the default Style property of our control to the new type that defines the control's template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WebContentFrame),
                                                     new FrameworkPropertyMetadata(typeof(WebContentFrame)));
        }

        public WebContentFrame()
        {
            // Set before the template can be applied, so DPI scaling stays off unless the user of
            // the control sets it afterwards.
            ScaleDPISetting = false;
            IsVisibleChanged += new DependencyPropertyChangedEventHandler(WebContentFrame_IsVisibleChanged);
            LayoutUpdated += new EventHandler(WebContentFrame_LayoutUpdated);
            _RepaintTimer = new DispatcherTimer();
            _RepaintTimer.Tick += new EventHandler(_RepaintTimer_Tick);
        }

        #endregion Constructors

        #region Event Overrides

        void WebContentFrame_LayoutUpdated(object sender, EventArgs e)
        {
            // The hosted browser is a separate native window and does not follow WPF layout. After
            // any size or position change it is hidden and shown again so it lines up with its
            // border.
            if (ShowWebControl && IsVisible && WebWindowsFormsHostBorder != null)
            {
                Point renderPoint = GetWebClientRenderPoint();
                if (WebWindowsFormsHostBorder.RenderSize != _LastRenderSize || renderPoint != _LastRenderPoint)
                {
                    // Hiding at once and reshowing through the timer means a run of layout passes
                    // causes one reshow, not one per pass.
                    HideWindowsFormsHost();
                    ShowSpinner(false);
                    _LastRenderSize = WebWindowsFormsHostBorder.RenderSize;
                    _LastRenderPoint = renderPoint;
                    ShowWindowsFormsHost();
                }
            }
        }

        private Point GetWebClientRenderPoint()
        {
            Point p = new Point(0, 0);
            Point cp = WebWindowsFormsHostBorder.PointToScreen(p);
            // Requires Application.Current.MainWindow to be set and shown, since PointToScreen
            // needs a presentation source.
            Point mainwindowscreenpoint = System.Windows.Application.Current.MainWindow.PointToScreen(p);
            return new Point(cp.X - mainwindowscreenpoint.X, cp.Y - mainwindowscreenpoint.Y);
        }

        void WebContentFrame_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any change to not visible hides the host at once. Showing again still waits for
            // ShowWebControl, so an unloaded page is never revealed.
            if ((bool)e.NewValue && ShowWebControl)
            {
                ShowWindowsFormsHost();
            }
            else
            {
                HideWindowsFormsHost();
            }
        }

        #endregion Event Overrides

        #region Destructor

        ~WebContentFrame()
        {
            // The browser belongs to the UI thread, so it is disposed there, not on the
            // finalizer thread.
            if (WebBrowserFrame != null)
            {
                Dispatcher.BeginInvoke(new Action(WebBrowserFrame.Dispose));
            }
        }

        #endregion Destructor

        #region Control Overrides

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Get the grid for the template
            WebGrid = this.GetTemplateChild("PART_WebBrowserGrid") as Grid;
            if (WebGrid != null)
            {
                WebGrid.Loaded += new RoutedEventHandler(WebGrid_Loaded);

                // Find the required controls and resources in the template.
                WebStoryboard = WebGrid.TryFindResource("PART_WebStoryboard") as Storyboard;
                BackgroundRectangle = WebGrid.FindName("PART_BackgroundRectangle") as Rectangle;
                SpinnerImage = WebGrid.FindName("PART_SpinnerImage") as Image;
                WebWindowsFormsHost = WebGrid.FindName("PART_FormsHost") as System.Windows.Forms.Integration.WindowsFormsHost;
                WebWindowsFormsHostBorder = WebGrid.FindName("PART_FormsHostBorder") as Border;

                // Initialize the Web Browser
                InitializeWebBrowser();
                // Keeps the host hidden until the first navigation succeeds. Until then only the
                // spinner shows.
                ShowWebControl = false;
            }

            // Called even without a grid; it does nothing unless a browser was found.
            ResetContent();
        }

        #endregion Control Overrides

        #region Template

        void WebGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribed so the animation is started only on the first load. ResetContent starts
            // it when the grid is already loaded, covering the other order.
            WebGrid.Loaded -= new RoutedEventHandler(WebGrid_Loaded);

            if (EnableAnimations)
            {
                AnimationsEnabledRepeat = RepeatBehavior.Forever;
                StartAnimation();
            }
        }

        #endregion Template

        #region Load Web

        private void WebBrowserFrame_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // The WebBrowser shows its built-in error page from this host when a page cannot be
            // loaded. When the offline content fails as well, the error page is shown.
            if (WebBrowserFrame.Document.Url.Host.Equals("ieframe.dll") && !_NavigationFailed)
            {
                // navigation failed
                _NavigationFailed = true;

                // Trigger ResetContent again, which will then load the offline content.
                ResetContent();
            }
            else
            {
                _NavigationFailed = false;
                ShowWebControl = true;
            }

            if (!_NavigationFailed)
            {
                StopAnimation();
            }
        }

        public void ResetContent()
        {
            if (WebBrowserFrame != null)
            {
                ShowWebControl = false;

                // Set the URL to go to based on whether or not we're online.
                String url = EnableOnline && !_NavigationFailed ? OnlineContent : OfflineContent;

                if (String.IsNullOrEmpty(url))
                {
                    // The flag is cleared so the next reset tries the online page again instead of
                    // staying on the offline choice.
                    _NavigationFailed = false;
                    Visibility = Visibility.Collapsed;
                    return;
                }

                Visibility = Visibility.Visible;

                // Show the spinner
                ShowSpinner(EnableAnimations);

                if (WebGrid != null && WebGrid.IsLoaded && EnableAnimations)
                {
                    StartAnimation();
                }

                // new Uri needs an absolute URI or a rooted file path; a relative path throws
                // UriFormatException.
                WebBrowserFrame.Navigate(new Uri(url));
            }
        }
        #endregion Load Web

        #region Initialization

        private void InitializeWebBrowser()
        {
            if (WebWindowsFormsHost != null)
            {
                WebBrowserFrame = WebWindowsFormsHost.Child as System.Windows.Forms.WebBrowser;

                if (ScaleDPISetting)
                {
                    System.Windows.PresentationSource src = System.Windows.PresentationSource.FromVisual(this.WebWindowsFormsHost);
                    // M11 is the horizontal device scale. At 150 % DPI it is 1.5, so a 600-unit
                    // height becomes 400.
                    double scaleFactorX = src.CompositionTarget.TransformToDevice.M11;
                    this.Height = this.Height / scaleFactorX;
                    this.Width = this.Width / scaleFactorX;
                }

                if (WebBrowserFrame != null)
                {
                    // Disable script errors
                    WebBrowserFrame.ScriptErrorsSuppressed = true;

                    // Disable drag and drop
                    WebBrowserFrame.AllowWebBrowserDrop = false;                    
                    // Takes the value set before the template was applied. Later changes go
                    // through the ShowScrollbars setter.
                    WebBrowserFrame.ScrollBarsEnabled = ShowScrollbars;

                    // Handle events
                    WebBrowserFrame.Navigated += new WebBrowserNavigatedEventHandler(WebBrowserFrame_Navigated);

                    // The corner handler is attached only if CornerRadius is positive at template
                    // time. Setting it later has no effect.
                    if (CornerRadius > 0)
                    {
                        WebBrowserFrame.ClientSizeChanged += new EventHandler(WebBrowserFrame_ClientSizeChanged);
                    }
                }
            }
        }

        void WebBrowserFrame_ClientSizeChanged(object sender, EventArgs e)
        {
            // A zero-height client area occurs while hidden or collapsing, and a region built from
            // it would be empty.
            if (WebBrowserFrame.ClientRectangle.Height != 0)
            {
                int hWnd = 0;
                int hRgn = 0;

                System.Drawing.Rectangle rect = WebBrowserFrame.ClientRectangle;
                hRgn = CreateRoundRectRgn(rect.Left, rect.Top, rect.Right, rect.Bottom, CornerRadius, CornerRadius);
                // The region is applied to the host window, so it clips the whole hosted browser,
                // not just its client area.
                hWnd = WebWindowsFormsHost.Handle.ToInt32();

                if (hWnd != 0 && hRgn != 0)
                {
                    // The final argument 1 makes Windows repaint the window with the new region at
                    // once.
                    SetWindowRgn(hWnd, hRgn, 1);
                }
            }
        }

        #endregion Initialization

        #region Properties

        /// <summary>
        /// Whether or not to scale the control to match the Dots-per-Reference-Inch (DPI) setting selected on a per-session basis.
        /// </summary>
        public bool ScaleDPISetting
        {
            get { return (bool)GetValue(ScaleDPISettingProperty); }
            set { SetValue(ScaleDPISettingProperty, value); }
        }

        /// <summary>
        /// The radius of the corners, in pixels.
        /// </summary>
        public int CornerRadius
        {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the URI the Web Browser control will navigate to when we have an internet connection in the 
        /// OnlineContent property for UI binding purposes. 
        /// </summary>
        public string OnlineContent
        {
            get { return (string)GetValue(OnlineContentProperty); }
            set { SetValue(OnlineContentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the URI the Web Browser control will navigate to when not online 
        /// in the OfflineContent property for UI binding purposes. 
        /// </summary>
        public string OfflineContent
        {
            get { return (string)GetValue(OfflineContentProperty); }
            set { SetValue(OfflineContentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the repeat behavior of the Animation of the Animated Spinner over the Web Browser control
        /// in the AnimationsEnabledRepeat property for UI binding purposes. 
        /// </summary>
        public RepeatBehavior AnimationsEnabledRepeat
        {
            get
            {
                return _AnimationsEnabledRepeat;
            }
            set
            {
                _AnimationsEnabledRepeat = value;
            }
        }

        /// <summary>
        /// This callback handles the EnableAnimations property changing state from off to on, and on to off.
        /// </summary>
        /// <param name="obj">Dependency Object</param>
        /// <param name="e">Event Arguments</param>
        private static void OnEnableAnimationsChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            WebContentFrame wcf = obj as WebContentFrame;

            // Acts only after the template supplied a spinner; earlier changes are picked up by
            // WebGrid_Loaded and ResetContent.
            if (wcf.SpinnerImage != null)
            {
                if (!(bool)e.NewValue)
                {
                    // Disabling
                    wcf.StopAnimation();
                    wcf.ShowSpinner(false);
                    // A repeat count of 0 means a later StartAnimation plays no iterations until
                    // animations are enabled again.
                    wcf.AnimationsEnabledRepeat = new RepeatBehavior(0);
                }
                else
                {
                    // Enabling
                    wcf.AnimationsEnabledRepeat = RepeatBehavior.Forever;
                    wcf.ShowSpinner(true);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the spinner animation is enabled
        /// in the EnableAnimations property for UI binding purposes. 
        /// </summary>
        public bool EnableAnimations
        {
            get { return (bool)GetValue(EnableAnimationsProperty); }
            set { SetValue(EnableAnimationsProperty, value); }
        }

        /// <summary>
        /// This callback handles the EnableOnline property changing state from offline to online, and online to offline.
        /// </summary>
        /// <param name="obj">Dependency Object</param>
        /// <param name="e">Event Arguments</param>
        private static void OnEnableOnlineChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != e.NewValue)
            {
                WebContentFrame wcf = obj as WebContentFrame;

                wcf.ResetContent();
            }
        }

        /// <summary>
        /// Gets or sets the Online Flags in the EnableOnline property for UI binding purposes. 
        /// </summary>
        public bool EnableOnline
        {
            get { return (bool)GetValue(EnableOnlineProperty); }
            set { SetValue(EnableOnlineProperty, value); }
        }

        /// <summary>
        /// Gets or sets the how to handle scrollbars in the Web Browser control in the ShowScrollbars property for UI binding purposes.
        /// </summary> 
        public bool ShowScrollbars
        {
            get
            {
                return _ShowScrollbars;
            }
            set
            {
                _ShowScrollbars = value;
                // Before the browser exists the value is only stored; InitializeWebBrowser applies
                // it.
                if (WebBrowserFrame != null)
                {
                    WebBrowserFrame.ScrollBarsEnabled = _ShowScrollbars;
                }
            }
        }

        /// <summary>
        /// A property that represents whether or not the web browser control is visible.
        /// </summary>
        private static void OnShowWebControlChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            WebContentFrame wcf = obj as WebContentFrame;
            // Checks the local Visibility, which ResetContent sets, rather than IsVisible.
            if ((bool)e.NewValue && wcf.Visibility == Visibility.Visible)
            {
                wcf.ShowWindowsFormsHost();
            }
            else
            {
                wcf.HideWindowsFormsHost();
            }
        }

        /// <summary>
        /// Gets or sets the Show Web Control property for UI binding purposes.
        /// </summary>
        private bool ShowWebControl
        {
            get { return (bool)GetValue(ShowWebControlProperty); }
            set { SetValue(ShowWebControlProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Web Browser control.. 
        /// </summary>
        private System.Windows.Forms.WebBrowser WebBrowserFrame
        {
            get
            {
                return _WebBrowser;
            }
            set
            {
                _WebBrowser = value;
            }
        }

        /// <summary>
        /// Gets or sets the Web UI Grid.. 
        /// </summary>
        private System.Windows.Controls.Grid WebGrid
        {
            get
            {
                return _WebGrid;
            }
            set
            {
                _WebGrid = value;
            }
        }

        /// <summary>
        /// Gets or sets the Windows Forms Host Border.. 
        /// </summary>
        private System.Windows.Forms.Integration.WindowsFormsHost WebWindowsFormsHost
        {
            get
            {
                return _WebWindowsFormsHost;
            }
            set
            {
                _WebWindowsFormsHost = value;
            }
        }

        /// <summary>
        /// Gets or sets the WindowsFormsHost Border.. 
        /// </summary>
        private System.Windows.Controls.Border WebWindowsFormsHostBorder
        {
            get
            {
                return _WebWindowsFormsHostBorder;
            }
            set
            {
                _WebWindowsFormsHostBorder = value;
            }
        }

        /// <summary>
        /// Gets or sets the Animated Spinner's Storyboard.. 
        /// </summary>
        private System.Windows.Media.Animation.Storyboard WebStoryboard
        {
            get
            {
                return _WebStoryboard;
            }
            set
            {
                _WebStoryboard = value;
            }
        }

        /// <summary>
        /// Gets or sets the White Background Rectangle of the spinning anmated background.. 
        /// </summary>
        private System.Windows.Shapes.Rectangle BackgroundRectangle
        {
            get
            {
                return _BackgroundRectangle;
            }
            set
            {
                _BackgroundRectangle = value;
            }
        }

        /// <summary>
        /// Gets or sets the spinning image.. 
        /// </summary>
        private System.Windows.Controls.Image SpinnerImage
        {
            get
            {
                return _SpinnerImage;
            }
            set
            {
                _SpinnerImage = value;
            }
        }

        /// <summary>
        /// Gets or sets the Border Thickness so that we can blend into other controls.. 
        /// </summary>
        public double FrameBorderThickNess
        {
            // These are plain CLR properties, so changes raise no notification. A template binding
            // to them picks up only the value present when it is evaluated.
            get
            {
                return _FrameBorderThickNess;
            }
            set
            {
                _FrameBorderThickNess = value;
            }
        }

        /// <summary>
        /// Gets or sets the Border Brush so that we can blend into other controls.. 
        /// </summary>
        public Brush FrameBorderBrush
        {
            get
            {
                return _FrameBorderBrush;
            }
            set
            {
                _FrameBorderBrush = value;
            }
        }

        /// <summary>
        /// Gets or sets the Corner radius at various corners so that we can blend into other controls.. 
        /// </summary>
        public CornerRadius FrameBorderCornerRadius
        {
            get
            {
                return _FrameBorderCornerRadius;
            }
            set
            {
                _FrameBorderCornerRadius = value;
            }
        }

        /// <summary>
        /// Gets or sets the Colour opacity so that we can blend into other controls.. 
        /// </summary>
        public double FrameBorderOpacity
        {
            get
            {
                return _FrameBorderOpacity;
            }
            set
            {
                _FrameBorderOpacity = value;
            }
        }

        #endregion Properties

        #region Methods

        private void ShowSpinner(bool Show)
        {
            if (Show)
            {
                if (BackgroundRectangle != null)
                {
                    BackgroundRectangle.Visibility = Visibility.Visible;
                }

                if (SpinnerImage != null)
                {
                    SpinnerImage.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (BackgroundRectangle != null)
                {
                    // Hidden rather than Collapsed keeps the layout space, so hiding the spinner
                    // does not reflow the grid.
                    BackgroundRectangle.Visibility = Visibility.Hidden;
                }

                if (SpinnerImage != null)
                {
                    SpinnerImage.Visibility = Visibility.Hidden;
                }
            }
        }

        private void StartAnimation()
        {
            if (WebStoryboard != null)
            {
                WebStoryboard.RepeatBehavior = AnimationsEnabledRepeat;
                // The storyboard is begun as controllable, which Stop needs in order to halt it
                // later.
                WebStoryboard.Begin(this.WebGrid, true);
            }
        }

        private void StopAnimation()
        {
            if (WebStoryboard != null)
            {
                WebStoryboard.RepeatBehavior = new RepeatBehavior(0d);
                WebStoryboard.Stop(this.WebGrid);
            }
        }

        private void HideWindowsFormsHost()
        {
            if (WebWindowsFormsHost != null)
            {
                // IsEnabled false marks the host as hidden; the timer tick tests it to decide
                // whether to restore it.
                WebWindowsFormsHost.IsEnabled = false;
                WebWindowsFormsHost.Visibility = Visibility.Collapsed;
            }

            if (WebBrowserFrame != null)
            {
                WebBrowserFrame.Visible = false;
            }

            if (WebWindowsFormsHostBorder != null)
            {
                // Detaching the host from the border takes the native window out of the visual
                // tree. Hiding it alone would leave it drawn over other content.
                WebWindowsFormsHostBorder.Child = null;
                WebWindowsFormsHostBorder.InvalidateVisual();
            }
        }

        private void ShowWindowsFormsHost()
        {
            // Restarting the timer on each call means the host reappears 200 ms after the last
            // call, not after the first.
            _RepaintTimer.Stop();
            _RepaintTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            _RepaintTimer.Start();
        }

        private void _RepaintTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so each tick fires once. ShowWebControl is checked again because it
            // can change during the delay.
            _RepaintTimer.Stop();
            if (ShowWebControl)
            {
                if (WebWindowsFormsHost != null)
                {
                    if (!WebWindowsFormsHost.IsEnabled)
                    {
                        WebWindowsFormsHost.IsEnabled = true;
                        WebWindowsFormsHost.Visibility = Visibility.Visible;
                    }
                }

                if (WebBrowserFrame != null)
                {
                    if (!WebBrowserFrame.Visible)
                    {
                        WebBrowserFrame.Visible = true;
                    }
                }

                if (WebWindowsFormsHostBorder != null)
                {
                    if (WebWindowsFormsHostBorder.Child == null)
                    {
                        // The host is attached again only if it was detached, so repeated ticks do
                        // not re-add it.
                        WebWindowsFormsHostBorder.Child = WebWindowsFormsHost;
                        WebWindowsFormsHostBorder.InvalidateVisual();
                    }
                }
            }
        }
        #endregion Methods
    }
}
