/*
 * Hosts a Windows Forms WebBrowser inside a WPF control template, navigates it to an online or
 * offline URL, and shows a spinner storyboard while a page loads. OnApplyTemplate resolves the
 * named parts, wires up the browser and calls ResetContent, which picks the URL and hides the
 * browser. The Navigated handler then either retries with the offline URL after a built-in error
 * page, or sets ShowWebControl so the host is shown. Showing always goes through a 200 ms timer
 * that reattaches the WindowsFormsHost to its border, while hiding detaches it at once. Layout
 * moves, resizes and visibility changes hide and reshow the host the same way, and a GDI region
 * can round its corners.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Valletra.Create3DPhotoViewer.Utils;

namespace Valletra.Create3DPhotoViewer.CustomControls
{
    [TemplatePart(Name = "PART_WebStoryboard", Type = typeof(Storyboard))]
    [TemplatePart(Name = "PART_WebBrowser", Type = typeof(System.Windows.Forms.WebBrowser))]
    [TemplatePart(Name = "PART_BackgroundRectangle", Type = typeof(Rectangle))]
    [TemplatePart(Name = "PART_WebBrowserGrid", Type = typeof(Grid))]
    [TemplatePart(Name = "PART_FormsHost", Type = typeof(WindowsFormsHost))]
    [TemplatePart(Name = "PART_FormsHostBorder", Type = typeof(Border))]
    [TemplatePart(Name = "PART_SpinnerImage", Type = typeof(Image))]
    public class WebContentFrame : Control
    {
        /// <summary>
        /// All seven properties are registered in the static constructor. Only EnableAnimations,
        /// EnableOnline and ShowWebControl have change callbacks, so setting OnlineContent or
        /// OfflineContent reloads nothing until ResetContent runs.
        /// </summary>
        public static DependencyProperty ScaleDPISettingProperty;
        public static DependencyProperty CornerRadiusProperty;
        public static DependencyProperty OnlineContentProperty;
        public static DependencyProperty OfflineContentProperty;
        public static DependencyProperty EnableAnimationsProperty;
        public static DependencyProperty EnableOnlineProperty;
        public static DependencyProperty ShowWebControlProperty;

        /// <summary>
        /// Set when the browser lands on its own error page, so that the next ResetContent picks
        /// OfflineContent. It is cleared when a page is shown or when the frame collapses.
        /// </summary>
        bool _NavigationFailed = false;
        /// <summary>
        /// Taken from the host's Child in InitializeWebBrowser. It stays null when the template has
        /// no host or the child is not a WebBrowser, and then ResetContent does nothing.
        /// </summary>
        private System.Windows.Forms.WebBrowser _WebBrowser;
        private Grid _WebGrid;
        private WindowsFormsHost _WebWindowsFormsHost;
        private Border _WebWindowsFormsHostBorder;
        private Storyboard _WebStoryboard;
        private Rectangle _BackgroundRectangle;
        private Image _SpinnerImage;
        /// <summary>
        /// Size and main-window offset of the host border at the last LayoutUpdated that reshowed
        /// the host; a difference in either triggers another hide and delayed reshow.
        /// </summary>
        private Size _LastRenderSize;
        private Point _LastRenderPoint;

        /// <summary>
        /// Single-shot delay for reattaching the host: the Tick handler stops it first, and
        /// ShowWindowsFormsHost restarts it, so calls less than 200 ms apart collapse into one
        /// reshow.
        /// </summary>
        private DispatcherTimer _RepaintTimer;
        /// <summary>
        /// Plain field, not a dependency property. It reaches the browser in InitializeWebBrowser,
        /// and through the setter when the browser already exists.
        /// </summary>
        private bool _ShowScrollbars;

        static WebContentFrame()
        {
            WebContentFrame.ScaleDPISettingProperty = DependencyProperty.Register("ScaleDPISetting", typeof(bool), typeof(WebContentFrame));
            WebContentFrame.CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(int), typeof(WebContentFrame));
            WebContentFrame.OnlineContentProperty = DependencyProperty.Register("OnlineContent", typeof(string), typeof(WebContentFrame));
            WebContentFrame.OfflineContentProperty = DependencyProperty.Register("OfflineContent", typeof(string), typeof(WebContentFrame));
            WebContentFrame.EnableAnimationsProperty = DependencyProperty.Register("EnableAnimations", typeof(bool), typeof(WebContentFrame), new PropertyMetadata(new PropertyChangedCallback(WebContentFrame.OnEnableAnimationsChanged)));
            WebContentFrame.EnableOnlineProperty = DependencyProperty.Register("EnableOnline", typeof(bool), typeof(WebContentFrame), new PropertyMetadata(new PropertyChangedCallback(WebContentFrame.OnEnableOnlineChanged)));
            WebContentFrame.ShowWebControlProperty = DependencyProperty.Register("ShowWebControl", typeof(bool), typeof(WebContentFrame), new PropertyMetadata(new PropertyChangedCallback(WebContentFrame.OnShowWebControlChanged)));
            // Makes WPF look up the default style, and with it the template holding the PART_
            // names, using this type as the key.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WebContentFrame), new FrameworkPropertyMetadata(typeof(WebContentFrame)));
        }

        private double _FrameBorderThickNess;
        private System.Windows.Media.Brush _FrameBorderBrush;
        private CornerRadius _FrameBorderCornerRadius;
        private double _FrameBorderOpacity;
        /// <summary>
        /// CreateRoundRectRgn's last two arguments are the width and height of the corner ellipse,
        /// not a radius; the region handle it returns is passed straight to SetWindowRgn.
        /// </summary>
        [DllImport("GDI32.DLL")]
        private static extern int CreateRoundRectRgn(int x1, int y1, int x2, int y2, int x3, int y3);
        [DllImport("user32.DLL")]
        private static extern int SetWindowRgn(int hWnd, int hRgn, int bRedraw);

        /// <summary>
        /// Repeat behavior that StartAnimation copies onto the storyboard;
        /// OnEnableAnimationsChanged sets it to Forever or to zero repeats.
        /// </summary>
        RepeatBehavior _AnimationsEnabledRepeat = RepeatBehavior.Forever;

        public WebContentFrame()
        {
            // Sets a local value, which is read only once, in InitializeWebBrowser during
            // OnApplyTemplate.
            ScaleDPISetting = false;

            this.IsVisibleChanged += WebContentFrame_IsVisibleChanged;
            this.LayoutUpdated += WebContentFrame_LayoutUpdated;

            // No interval is set here; ShowWindowsFormsHost sets it each time before starting.
            _RepaintTimer = new DispatcherTimer();
            _RepaintTimer.Tick += _RepaintTimer_Tick;
        }

        /// <summary>
        /// LayoutUpdated fires after every layout pass anywhere in the tree, so the stored size and
        /// offset filter it down to real moves or resizes of the host border. When one occurs, the
        /// host is detached at once, the spinner hidden, the new values stored and reattachment
        /// queued on the timer. Example: if the border shifts 10 pixels right inside the window,
        /// the offset changes, and the host disappears and returns 200 ms later at the new place.
        /// </summary>
        void WebContentFrame_LayoutUpdated(object sender, EventArgs e)
        {
            if (ShowWebControl &&
                this.IsVisible &&
                WebWindowsFormsHostBorder != null)
            {
                Point ClientRenderPoint = GetWebClientRenderPoint();

                // The control moving or resizing triggers LayoutUpdated event, unlike resizing the page.
                // This makes sure that the HWND has sufficient time to strecth with the control if ShowWebControl
                // has previously been toggled to false or to refresh its position.
                if (WebWindowsFormsHostBorder.RenderSize != _LastRenderSize ||
                    ClientRenderPoint != _LastRenderPoint)
                {
                    HideWindowsFormsHost();
                    ShowSpinner(false);
                    _LastRenderSize = WebWindowsFormsHostBorder.RenderSize;
                    _LastRenderPoint = ClientRenderPoint;

                    ShowWindowsFormsHost();
                }
            }
        }

        /// <summary>
        /// Returns the border's top-left minus the main window's top-left, both in screen pixels.
        /// Example: a border at screen (300, 250) and a window at (100, 50) give (200, 200). Moving
        /// the whole window shifts both points equally, so it leaves the result, and the
        /// LayoutUpdated check, unchanged.
        /// </summary>
        Point GetWebClientRenderPoint()
        {
            Point ClientRenderPoint = new Point(0, 0);
            Point ScreenPoint = WebWindowsFormsHostBorder.PointToScreen(ClientRenderPoint);
            Point MainWindowScreenPoint = Application.Current.MainWindow.PointToScreen(ClientRenderPoint);
            return new Point { X = ScreenPoint.X - MainWindowScreenPoint.X, Y = ScreenPoint.Y - MainWindowScreenPoint.Y };
        }

        /// <summary>
        /// Becoming visible reshows the host only when ShowWebControl is already true. Becoming
        /// hidden, or becoming visible while a page is still loading, detaches it.
        /// </summary>
        void WebContentFrame_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true && ShowWebControl == true)
            {
                ShowWindowsFormsHost();
            }
            else
            {
                HideWindowsFormsHost();
            }
        }

        ~WebContentFrame()
        {
            // The browser belongs to the UI thread, so it is disposed there, not on the
            // finalizer thread.
            if (WebBrowserFrame != null)
                Dispatcher.BeginInvoke(new Action(WebBrowserFrame.Dispose));
        }

        /// <summary>
        /// The grid is the only part found with GetTemplateChild; the others are looked up by name
        /// from it. Without the grid nothing is resolved, no browser is set up and the ResetContent
        /// call below does nothing. InitializeWebBrowser must run before ResetContent so that
        /// Navigate has a browser and the Navigated handler is attached before the first load.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            WebGrid = this.GetTemplateChild("PART_WebBrowserGrid") as Grid;
            if (WebGrid != null)
            {
                WebGrid.Loaded += this.WebGrid_Loaded;
                // The storyboard is a resource of the grid, not a named element. It stays null
                // when the key is missing.
                WebStoryboard = WebGrid.TryFindResource("PART_WebStoryboard") as Storyboard;
                BackgroundRectangle = WebGrid.FindName("PART_BackgroundRectangle") as Rectangle;
                SpinnerImage = WebGrid.FindName("PART_SpinnerImage") as Image;
                WebWindowsFormsHost = WebGrid.FindName("PART_FormsHost") as WindowsFormsHost;
                WebWindowsFormsHostBorder = WebGrid.FindName("PART_FormsHostBorder") as Border;

                InitializeWebBrowser();
                // Property callbacks fire only when the value changes. On the first template this
                // leaves the default false without calling HideWindowsFormsHost; on a reapplied
                // template it hides the host.
                ShowWebControl = false;
            }

            ResetContent();
        }

        /// <summary>
        /// Runs once, because it unsubscribes itself. ResetContent does not start the storyboard
        /// while the grid is not loaded, so the spinner for the first load starts here instead.
        /// </summary>
        void WebGrid_Loaded(object sender, RoutedEventArgs e)
        {
            WebGrid.Loaded -= this.WebGrid_Loaded;

            if (this.EnableAnimations)
            {
                this.AnimationsEnabledRepeat = RepeatBehavior.Forever;
                StartAnimation();
            }
        }

        /// <summary>
        /// A failed navigation shows the browser's built-in error page, whose URL host is
        /// ieframe.dll. That case reloads through ResetContent, which then picks OfflineContent;
        /// when that fails as well, the error page is shown.
        /// </summary>
        void WebBrowserFrame_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            // Example: the online URL fails, so the host is ieframe.dll and the flag is false; the
            // flag is set and ResetContent loads OfflineContent. If that load also ends on the
            // error page, the flag is already true, so the else branch clears it and shows the
            // error page.
            if (WebBrowserFrame.Document.Url.Host.Equals("ieframe.dll") && !_NavigationFailed)
            {
                _NavigationFailed = true;
                ResetContent();
            }
            else
            {
                _NavigationFailed = false;
                // Setting ShowWebControl runs OnShowWebControlChanged, which queues the delayed
                // reshow when Visibility is Visible.
                ShowWebControl = true;
            }

            // After a first failure the spinner keeps running through the fallback load. It stops
            // once a page is shown.
            if(!_NavigationFailed)
            {
                StopAnimation();
            }
        }

        /// <summary>
        /// Picks the URL and navigates. OfflineContent is used while EnableOnline is false or the
        /// last navigation failed. With an empty chosen URL, the whole frame collapses and the
        /// failure flag resets, so the next reset tries online first. The URL must be absolute,
        /// or new Uri throws.
        /// </summary>
        public void ResetContent()
        {
            if (WebBrowserFrame != null)
            {
                // Through the ShowWebControl callback this detaches the host for the duration of
                // the load, until the Navigated handler sets it true again.
                ShowWebControl = false;
                // Example: with EnableOnline true and no failure this picks OnlineContent; after a
                // failure, or with EnableOnline false, it picks OfflineContent.
                string URL = EnableOnline && !_NavigationFailed ? OnlineContent : OfflineContent;

                if (String.IsNullOrEmpty(URL) == true)
                {
                    _NavigationFailed = false;
                    this.Visibility = Visibility.Collapsed;
                    return;
                }
                else
                {
                    this.Visibility = Visibility.Visible;
                }

                // The spinner parts follow EnableAnimations: they show during the load only when
                // animations are on.
                ShowSpinner(EnableAnimations);

                // StartAnimation begins the storyboard from the start. Before the grid is loaded,
                // WebGrid_Loaded starts it instead.
                if (this.WebGrid != null &&
                    WebGrid.IsLoaded == true &&
                    this.EnableAnimations == true)
                {
                    // If stopped then reset the animation.
                    this.StartAnimation();
                }

                // Navigate to the desired URL 
                WebBrowserFrame.Navigate(new Uri(URL));
            }
        }

        void InitializeWebBrowser()
        {
            if (WebWindowsFormsHost != null)
            {
                // The host's Child must be a WebBrowser set in the template.
                WebBrowserFrame = WebWindowsFormsHost.Child as System.Windows.Forms.WebBrowser;

                if (this.ScaleDPISetting)
                {
                    // M11 is the horizontal device scale, used here for both dimensions. Example:
                    // at 144 DPI it is 1.5, so a Width of 600 becomes 400, while an unset Width or
                    // Height stays NaN. This runs once per template application.
                    double dpix = PresentationSource.FromVisual(WebWindowsFormsHost).CompositionTarget.TransformToDevice.M11;
                    this.Height /= dpix;
                    this.Width /= dpix;
                }


                if (WebBrowserFrame != null)
                {
                    // Suppresses script error dialogs and stops the browser from navigating to
                    // files dropped on it.
                    WebBrowserFrame.ScriptErrorsSuppressed = true;
                    WebBrowserFrame.AllowWebBrowserDrop = false;
                    WebBrowserFrame.ScrollBarsEnabled = ShowScrollbars;

                    // Add the Navigated Event Handler...
                    WebBrowserFrame.Navigated +=
                      new System.Windows.Forms.WebBrowserNavigatedEventHandler(
                      WebBrowserFrame_Navigated);

                    // CornerRadius is checked only here, so raising it above zero after the
                    // template is applied does not add the handler.
                    if (CornerRadius > 0)
                        WebBrowserFrame.ClientSizeChanged += new EventHandler(WebBrowserFrame_ClientSizeChanged);
                }
            }
        }

        /// <summary>
        /// Rebuilds the rounded region whenever the browser's client size changes, since a window
        /// region keeps its size when the window resizes. This is skipped while the height is zero.
        /// The region uses the browser's client rectangle but is applied to the host's window
        /// handle. Example: a CornerRadius of 20 makes 20-by-20 corner ellipses, so each corner
        /// curves over about 10 pixels.
        /// </summary>
        void WebBrowserFrame_ClientSizeChanged(object sender, EventArgs e)
        {
            if (WebBrowserFrame.ClientRectangle.Height != 0)
            {
                Int32 HWnd;
                Int32 hrgn;
                System.Drawing.Rectangle ClientRect;

                HWnd = 0;
                hrgn = 0;

                //get shape of the form
                ClientRect = this.WebBrowserFrame.ClientRectangle;
                //create round corner region for the shape
                hrgn = CreateRoundRectRgn(ClientRect.Left,
                               ClientRect.Top,
                               ClientRect.Right,
                               ClientRect.Bottom,
                               CornerRadius, CornerRadius);

                HWnd = WebWindowsFormsHost.Handle.ToInt32();
                if (HWnd != 0 && hrgn != 0)
                    SetWindowRgn(HWnd, hrgn, 1);
            }
        }
        #region Spinner Management
        /// <summary>
        /// Hidden rather than Collapsed keeps both parts' layout space, so toggling the spinner
        /// does not change the grid's layout.
        /// </summary>
        void ShowSpinner(bool Show)
        {
            if (Show)
            {
                if (this.BackgroundRectangle != null)
                    this.BackgroundRectangle.Visibility = Visibility.Visible;
                if (this.SpinnerImage != null)
                    this.SpinnerImage.Visibility = Visibility.Visible;
            }
            else
            {
                if (this.BackgroundRectangle != null)
                    this.BackgroundRectangle.Visibility = Visibility.Hidden;
                if (this.SpinnerImage != null)
                    this.SpinnerImage.Visibility = Visibility.Hidden;
            }
        }

        void StartAnimation()
        {
            if (WebStoryboard != null)
            {
                WebStoryboard.RepeatBehavior = AnimationsEnabledRepeat;
                // Beginning the storyboard as controllable on WebGrid is what lets StopAnimation
                // stop it later through the same grid.
                WebStoryboard.Begin(WebGrid, true);
            }
        }

        void StopAnimation()
        {
            if (WebStoryboard != null)
            {
                WebStoryboard.RepeatBehavior = new RepeatBehavior(0d);
                WebStoryboard.Stop(WebGrid);
            }
        }
        #endregion
        #region WindowsFormsHost Visibility Manipulation
        /// <summary>
        /// Taking the host out of the border removes the browser window from the visual tree, since
        /// a hosted window draws over WPF content. IsEnabled false also serves as the mark the
        /// timer tick checks before re-enabling the host.
        /// </summary>
        void HideWindowsFormsHost()
        {
            if (WebWindowsFormsHost != null)
            {
                WebWindowsFormsHost.IsEnabled = false;
                WebWindowsFormsHost.Visibility = Visibility.Collapsed;
            }
            if (WebBrowserFrame != null)
            {
                WebBrowserFrame.Visible = false;
            }
            if (WebWindowsFormsHostBorder != null)
            {
                WebWindowsFormsHostBorder.Child = null;
                WebWindowsFormsHostBorder.InvalidateVisual();
            }
        }

        /// <summary>
        /// Stopping first restarts the 200 ms count, so only the last call in a burst leads to a
        /// reshow.
        /// </summary>
        void ShowWindowsFormsHost()
        {
            // Perform this through a delayed timer, immediate update removes children, but cannot guarantee
            // that the HWND layout will have completed.
            _RepaintTimer.Stop();
            _RepaintTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            _RepaintTimer.Start();
        }

        /// <summary>
        /// Stops itself so it fires once per start. ShowWebControl is checked again because a
        /// ResetContent during the delay may have cleared it. Each step only undoes what
        /// HideWindowsFormsHost did and is skipped when that is already undone.
        /// </summary>
        void _RepaintTimer_Tick(object sender, EventArgs e)
        {
            _RepaintTimer.Stop();
            if (ShowWebControl)
            {
                if (WebWindowsFormsHost != null && !WebWindowsFormsHost.IsEnabled)
                {
                    WebWindowsFormsHost.IsEnabled = true;
                    WebWindowsFormsHost.Visibility = Visibility.Visible;
                }
                if (WebBrowserFrame != null && !WebBrowserFrame.Visible)
                {
                    WebBrowserFrame.Visible = true;
                }
                if (WebWindowsFormsHostBorder != null && WebWindowsFormsHostBorder.Child == null)
                {
                    WebWindowsFormsHostBorder.Child = WebWindowsFormsHost;
                    WebWindowsFormsHostBorder.InvalidateVisual();
                }
            }
        }
        #endregion
        #region Dependency Properties
        /// <summary>
        /// If true scale for the DPI setting detected in the system, 
        /// default is false.
        /// </summary>
        public bool ScaleDPISetting
        {
            get { return (bool)this.GetValue(WebContentFrame.ScaleDPISettingProperty); }
            set { this.SetValue(WebContentFrame.ScaleDPISettingProperty, value); }
        }

        /// <summary>
        /// Size in pixels of the corner ellipses for the browser's window region; zero or less at
        /// template time means no rounding.
        /// </summary>
        public int CornerRadius
        {
            get { return (int)this.GetValue(WebContentFrame.CornerRadiusProperty); }
            set { this.SetValue(WebContentFrame.CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Read only by ResetContent, which builds an absolute Uri from it.
        /// </summary>
        public string OnlineContent
        {
            get { return (string)this.GetValue(WebContentFrame.OnlineContentProperty); }
            set { this.SetValue(WebContentFrame.OnlineContentProperty, value); }
        }

        public string OfflineContent
        {
            get { return (string)this.GetValue(WebContentFrame.OfflineContentProperty); }
            set { this.SetValue(WebContentFrame.OfflineContentProperty, value); }
        }

        public RepeatBehavior AnimationsEnabledRepeat
        {
            get { return _AnimationsEnabledRepeat; }
            set { _AnimationsEnabledRepeat = value; }
        }

        /// <summary>
        /// Does nothing until the template supplies SpinnerImage. Turning animations on only shows
        /// the spinner and sets Forever; the storyboard itself starts at the next ResetContent or
        /// grid load.
        /// </summary>
        static void OnEnableAnimationsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (((WebContentFrame)obj).SpinnerImage != null)
            {
                if ((bool)e.NewValue == false)
                {
                    // Animations are not enabled, turn of Spinner
                    ((WebContentFrame)obj).StopAnimation();
                    ((WebContentFrame)obj).ShowSpinner(false);
                    ((WebContentFrame)obj).AnimationsEnabledRepeat = new RepeatBehavior(0d);
                }
                else
                {
                    ((WebContentFrame)obj).AnimationsEnabledRepeat = RepeatBehavior.Forever;
                    ((WebContentFrame)obj).ShowSpinner(true);
                }
            }
        }

        public bool EnableAnimations
        {
            get { return (bool)this.GetValue(WebContentFrame.EnableAnimationsProperty); }
            set { this.SetValue(WebContentFrame.EnableAnimationsProperty, value); }
        }

        static void OnEnableOnlineChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Reloads so the URL choice follows the new value; for example, turning EnableOnline
            // off switches the frame to OfflineContent.
            if (e.OldValue != e.NewValue)
            {
                ((WebContentFrame)obj).ResetContent();
            }
        }

        public bool EnableOnline
        {
            get { return (bool)this.GetValue(WebContentFrame.EnableOnlineProperty); }
            set { this.SetValue(WebContentFrame.EnableOnlineProperty, value); }
        }

        public bool ShowScrollbars
        {
            get
            {
                return _ShowScrollbars;
            }
            set
            {
                _ShowScrollbars = value;

                // Applies the setting at once when the browser already exists; otherwise
                // InitializeWebBrowser applies the stored value later.
                if (WebBrowserFrame != null)
                {
                    WebBrowserFrame.ScrollBarsEnabled = _ShowScrollbars;
                }
            }
        }

        static void OnShowWebControlChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            WebContentFrame webContentFrame = (WebContentFrame)obj;
            // Checks Visibility rather than IsVisible, so a frame inside a hidden parent still
            // queues the reshow.
            if ((bool)e.NewValue == true &&
                webContentFrame.Visibility == Visibility.Visible)
            {
                webContentFrame.ShowWindowsFormsHost();
            }
            else
            {
                webContentFrame.HideWindowsFormsHost();
            }
        }

        /// <summary>
        /// Set false by ResetContent and true by the Navigated handler, and read by the layout,
        /// visibility and timer handlers.
        /// </summary>
        private bool ShowWebControl
        {
            get { return (bool)this.GetValue(WebContentFrame.ShowWebControlProperty); }
            set { this.SetValue(WebContentFrame.ShowWebControlProperty, value); }
        }
        #endregion
        #region Properties
        System.Windows.Forms.WebBrowser WebBrowserFrame
        {
            get { return _WebBrowser; }
            set { _WebBrowser = value; }
        }

        Grid WebGrid
        {
            get { return _WebGrid; }
            set { _WebGrid = value; }
        }

        WindowsFormsHost WebWindowsFormsHost
        {
            get { return _WebWindowsFormsHost; }
            set { _WebWindowsFormsHost = value; }
        }

        Border WebWindowsFormsHostBorder
        {
            get { return _WebWindowsFormsHostBorder; }
            set { _WebWindowsFormsHostBorder = value; }
        }

        Storyboard WebStoryboard
        {
            get { return _WebStoryboard; }
            set { _WebStoryboard = value; }
        }

        Rectangle BackgroundRectangle
        {
            get { return _BackgroundRectangle; }
            set { _BackgroundRectangle = value; }
        }

        Image SpinnerImage
        {
            get { return _SpinnerImage; }
            set { _SpinnerImage = value; }
        }

        public double FrameBorderThickNess
        {
            get { return _FrameBorderThickNess; }
            set { _FrameBorderThickNess = value; }
        }

        public System.Windows.Media.Brush FrameBorderBrush
        {
            get { return _FrameBorderBrush; }
            set { _FrameBorderBrush = value; }
        }

        public CornerRadius FrameBorderCornerRadius
        {
            get { return _FrameBorderCornerRadius; }
            set { _FrameBorderCornerRadius = value; }
        }

        public double FrameBorderOpacity
        {
            get { return this._FrameBorderOpacity; }
            set { _FrameBorderOpacity = value; }
        }

        #endregion
    }
}
