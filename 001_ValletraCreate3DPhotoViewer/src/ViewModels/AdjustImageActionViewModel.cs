/*
 * Holds the image-adjust step's state: offsets, rotation, grayscale and crop flags, and an enable
 * flag for each slide direction. Offsets and rotation change by the controller's increments,
 * either once per key press or command, or repeatedly while the timer started by StartAdjustImage
 * runs until StopAdjustImage. Those steps only bump counters. A second timer runs between
 * Activated and Deactivated and raises EditImageSource at most once per 100 ms when a counter is
 * non-zero, so a burst of steps causes one refresh. Crop, cancel-crop, reset and grayscale instead
 * set a flag and raise EditImageSource at once.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;
using System.Windows.Threading;

using AnaglyphMaker;
using Valletra.Create3DPhotoViewer.Controller;
using Valletra.Create3DPhotoViewer.Commands;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
    public class AdjustImageActionViewModel : ImageActionViewModel
    {
        private bool _EnableCropTool = true;
        private bool _ShowCropTool;
        private SolidColorBrush _ShowCropToolBorder = Brushes.White;
        private double _CropToolBorderHeight = 30;
        private double _AdjustCtrlPos;
        private bool _EnableAdjustCtrl = true;
        private AdjustImageDirection _ImgDepthAdjusted = AdjustImageDirection.None;
        private bool _IsGrayscale;
        private bool _ImgModeChanged = false;
        private bool _ImgOrientationChanged;
        private bool _ImgSizeCropped;
        private bool _ImgSizeRestored;
        private bool _EnableSlideLeft = true;
        private bool _EnableSlideRight = true;
        private bool _EnableSlideUp = true;
        private bool _EnableSlideDown = true;
        /// <summary>
        /// Counts steps since the last refresh tick; RaiseImageSourceChanged reads these counters
        /// and clears them.
        /// </summary>
        private int _AdjustingCount;
        private int _RotateCount;
        DispatcherTimer _AdjustImageTimer = null;
        DispatcherTimer _StartAdjustTimer = null;
        /// <summary>
        /// _NormalInterval is both the refresh period and the delay before a held adjustment starts
        /// repeating. _ShorterInterval is the repeat period after that delay.
        /// </summary>
        const int _NormalInterval = 100;
        const int _ShorterInterval = 20;
        AdjustImageDirection _AdjustDirection = AdjustImageDirection.None;

        /// <summary>
        /// The refresh timer gets its 100 ms period here but only starts in Activated. The repeat
        /// timer gets its interval each time StartAdjustImage is called.
        /// </summary>
        public AdjustImageActionViewModel(string actionName, IApplicationController ac, IAnaglyph anaglyph)
            : base(actionName, anaglyph, ac)
        {
            _AdjustImageTimer = new DispatcherTimer(DispatcherPriority.Normal);
            _AdjustImageTimer.Interval = new TimeSpan(0, 0, 0, 0, _NormalInterval);
            _AdjustImageTimer.Tick += new EventHandler(RaiseImageSourceChanged);

            _StartAdjustTimer = new DispatcherTimer(DispatcherPriority.Normal);
            _StartAdjustTimer.Tick += new EventHandler(RaiseAdjustImage);
        }

        #region Logic

        /// <summary>
        /// The base runs first, so any Reset caused by changed project data happens before
        /// refreshes resume.
        /// </summary>
        public override void Activated()
        {
            base.Activated();
            _AdjustImageTimer.Start();
        }

        /// <summary>
        /// The counters are not cleared here. Steps counted while inactive are published on the
        /// first tick after the next activation.
        /// </summary>
        public override void Deactivated()
        {
            base.Deactivated();
            _AdjustImageTimer.Stop();
        }

        /// <summary>
        /// Offsets and rotation are plain auto-properties, so resetting them raises no change
        /// notification. The crop flags, ShowCropTool and the border height are left as they are.
        /// </summary>
        public override void Reset()
        {
            OffsetX = 0;
            OffsetY = 0;
            RotateDegree = 0.0;
            EnableAdjustCtrl = true;
            EnableCropTool = true;
            EnableSlideLeft = true;
            EnableSlideRight = true;
            EnableSlideUp = true;
            EnableSlideDown = true;
            IsGrayscale = false;
        }

        public override void OnKeyboardInput(Key key)
        {
            base.OnKeyboardInput(key);
            // navigate image
            switch (key)
            {
                // Arrow keys step the image once per press through the same path as the slide
                // buttons, and only while that button is enabled.
                case Key.Down:
                    if (EnableAdjustCtrl && EnableSlideDown)
                        DoAdjustImage(AdjustImageDirection.Bottom);
                    break;
                case Key.Up:
                    if (EnableAdjustCtrl && EnableSlideUp)
                        DoAdjustImage(AdjustImageDirection.Up);
                    break;
                case Key.Left:
                    if (EnableAdjustCtrl && EnableSlideLeft)
                        DoAdjustImage(AdjustImageDirection.Left);
                    break;
                case Key.Right:
                    if (EnableAdjustCtrl && EnableSlideRight)
                        DoAdjustImage(AdjustImageDirection.Right);
                    break;
            }
        }

        /// <summary>
        /// Places the adjust control at half the area's width; for example, a width of 800 gives
        /// 400.
        /// </summary>
        public override void OnEditImgAreaSizeChanged(double width, double height)
        {
            base.OnEditImgAreaSizeChanged(width, height);
            AdjustCtrlPos = width / 2;
        }

        /// <summary>
        /// The first tick, after 100 ms, only shortens the interval to 20 ms; every later tick
        /// steps once. Holding for 300 ms therefore gives no step at 100 ms, then one step roughly
        /// every 20 ms, about ten in all. Calling this again sets the interval back to 100 ms.
        /// </summary>
        public void StartAdjustImage(AdjustImageDirection direction)
        {
            _StartAdjustTimer.Interval = new TimeSpan(0, 0, 0, 0, _NormalInterval);
            _StartAdjustTimer.Start();
            _AdjustDirection = direction;
        }

        /// <summary>
        /// Repeats stop at once. Steps already counted are still published by the next refresh
        /// tick.
        /// </summary>
        public void StopAdjustImage()
        {
            _StartAdjustTimer.Stop();
            _AdjustDirection = AdjustImageDirection.None;
        }

        /// <summary>
        /// If any direction is disabled, a running repeat stops, even when the held direction is
        /// still enabled.
        /// </summary>
        public void EnableAdjustDepth(bool left, bool right, bool up, bool down)
        {
            EnableSlideLeft = left;
            EnableSlideRight = right;
            EnableSlideUp = up;
            EnableSlideDown = down;

            // Ensure that we should stop adjustment
            if (!EnableSlideDown || !EnableSlideUp || !EnableSlideLeft || !EnableSlideRight)
                StopAdjustImage();
        }

        #endregion Logic

        #region Properties and Commands

        /// <summary>
        /// Each command is created on first access and then reused. Its parameter is the direction
        /// to step or rotate.
        /// </summary>
        public ICommand DoAdjustImageCommand
        {
            get
            {
                if (_DoAdjustImageCommand == null)
                {
                    _DoAdjustImageCommand = new DelegateCommand<AdjustImageDirection>(DoAdjustImage);
                }
                return _DoAdjustImageCommand;
            }
        }
        private DelegateCommand<AdjustImageDirection> _DoAdjustImageCommand = null;

        public ICommand DoRotateImageCommand
        {
            get
            {
                if (_DoRotateImageCommand == null)
                {
                    _DoRotateImageCommand = new DelegateCommand<AdjustImageDirection>(DoRotateImage);
                }
                return _DoRotateImageCommand;
            }
        }
        private DelegateCommand<AdjustImageDirection> _DoRotateImageCommand = null;

        public ICommand DoCropImageCommand
        {
            get
            {
                if (_DoCropImageCommand == null)
                {
                    _DoCropImageCommand = new DelegateCommand(DoCropImage);
                }
                return _DoCropImageCommand;
            }
        }
        private DelegateCommand _DoCropImageCommand;

        public ICommand CancelCropImageCommand
        {
            get
            {
                if (_CancelCropImageCommand == null)
                {
                    _CancelCropImageCommand = new DelegateCommand(CancelCropImage);
                }
                return _CancelCropImageCommand;
            }
        }
        private DelegateCommand _CancelCropImageCommand;

        public ICommand DoResetImageCommand
        {
            get
            {
                if (_DoResetImageCommand == null)
                {
                    _DoResetImageCommand = new DelegateCommand(DoResetImage);
                }
                return _DoResetImageCommand;
            }
        }
        private DelegateCommand _DoResetImageCommand;

        public ICommand DoGrayscaleImageCommand
        {
            get
            {
                if (_DoGrayscaleImageCommand == null)
                {
                    _DoGrayscaleImageCommand = new DelegateCommand(DoGrayscaleImage);
                }
                return _DoGrayscaleImageCommand;
            }
        }
        private DelegateCommand _DoGrayscaleImageCommand;

        public int OffsetX
        {
            get;
            set;
        }

        public int OffsetY
        {
            get;
            set;
        }

        public double RotateDegree
        {
            get;
            set;
        }

        public double AdjustCtrlPos
        {
            get { return _AdjustCtrlPos; }
            set { _AdjustCtrlPos = value; RaisePropertyChanged("AdjustCtrlPos"); }
        }

        public bool IsGrayscale
        {
            get { return _IsGrayscale; }
            set
            {
                _IsGrayscale = value;
                RaisePropertyChanged("IsGrayscale");
            }
        }

        public bool ImgModeChanged
        {
            get { return _ImgModeChanged; }
            set { _ImgModeChanged = value; }
        }

        public bool EnableCropTool
        {
            get { return _EnableCropTool; }
            set
            {
                _EnableCropTool = value;
                RaisePropertyChanged("EnableCropTool");
            }
        }

        /// <summary>
        /// Assigning true sets the border height to 91 every time, even when the tool was already
        /// shown. Assigning false leaves the height unchanged.
        /// </summary>
        public bool ShowCropTool
        {
            get { return _ShowCropTool; }
            set
            {
                if (_ShowCropTool != value)
                {
                    _ShowCropTool = value;
                    RaisePropertyChanged("ShowCropTool");
                }

                if (_ShowCropTool)
                    CropToolBorderHeight = 91;
            }
        }

        /// <summary>
        /// Brushes are compared by reference. Assigning Brushes.White resets the height to 30, and
        /// that height notification is raised before the brush's own. Any other brush leaves the
        /// height as it is.
        /// </summary>
        public SolidColorBrush ShowCropToolBorder
        {
            get { return _ShowCropToolBorder; }
            set
            {
                if (ShowCropToolBorder != value)
                {
                    _ShowCropToolBorder = value;

                    if (_ShowCropToolBorder == Brushes.White)
                        CropToolBorderHeight = 30;

                    RaisePropertyChanged("ShowCropToolBorder");
                }
            }
        }

        public double CropToolBorderHeight
        {
            get { return _CropToolBorderHeight; }
            set
            {
                double oldValue = _CropToolBorderHeight;
                _CropToolBorderHeight = value;
                // Change is raised whenever the height differs from the old one.
                if (Math.Abs(oldValue - value) > double.Epsilon)
                {
                    RaisePropertyChanged("CropToolBorderHeight");
                }
            }
        }

        public bool ImgOrientationChanged
        {
            get { return _ImgOrientationChanged; }
            set { _ImgOrientationChanged = value; }
        }

        public bool ImgSizeCropped
        {
            get { return _ImgSizeCropped; }
            set { _ImgSizeCropped = value; }
        }

        public bool ImgSizeRestored
        {
            get { return _ImgSizeRestored; }
            set { _ImgSizeRestored = value; }
        }

        public bool ImgResetChanged
        {
            get;
            set;
        }

        /// <summary>
        /// GrayAdjustCtrl is derived from this flag, so its change is raised here as well.
        /// </summary>
        public bool EnableAdjustCtrl
        {
            get { return _EnableAdjustCtrl; }
            set
            {
                _EnableAdjustCtrl = value;
                RaisePropertyChanged("GrayAdjustCtrl");
                RaisePropertyChanged("EnableAdjustCtrl");
            }
        }

        /// <summary>
        /// 0.5 while the adjust controls are disabled, 1.0 while they are enabled.
        /// </summary>
        public double GrayAdjustCtrl
        {
            get
            {
                if (!_EnableAdjustCtrl)
                {
                    return 0.5;
                }
                return 1.0;
            }
        }

        /// <summary>
        /// Read from the controller on each access, so a changed increment applies from the next
        /// step.
        /// </summary>
        public int ImgDepthIncrement
        {
            get { return _AppController.ImgDepthIncrement; }
        }

        public double ImgRotationalIncrement
        {
            get { return _AppController.ImgRotationalIncrement; }
        }
        
        public AdjustImageDirection ImgDepthAdjusted
        {
            get { return _ImgDepthAdjusted; }
            set { _ImgDepthAdjusted = value; }
        }

        public bool EnableSlideLeft
        {
            get { return _EnableSlideLeft; }
            set
            {
                _EnableSlideLeft = value;
                RaisePropertyChanged("EnableSlideLeft");
            }
        }
        public bool EnableSlideRight
        {
            get { return _EnableSlideRight; }
            set
            {
                _EnableSlideRight = value;
                RaisePropertyChanged("EnableSlideRight");
            }
        }
        public bool EnableSlideUp
        {
            get { return _EnableSlideUp; }
            set
            {
                _EnableSlideUp = value;
                RaisePropertyChanged("EnableSlideUp");
            }
        }
        public bool EnableSlideDown
        {
            get { return _EnableSlideDown; }
            set
            {
                _EnableSlideDown = value;
                RaisePropertyChanged("EnableSlideDown");
            }
        }
        #endregion Properties and Commands

        #region Command Methods

        /// <summary>
        /// Up and Left add the increment; Bottom and Right subtract it. With an increment of 2, two
        /// Left steps from zero give OffsetX 4, and one Bottom step gives OffsetY -2. Any other
        /// direction, including None and the rotate directions, throws IndexOutOfRangeException
        /// before anything is counted. Offsets change without notification; the view sees them only
        /// through the refresh tick.
        /// </summary>
        private void DoAdjustImage(AdjustImageDirection ad)
        {
            switch (ad)
            {
                case AdjustImageDirection.Bottom:
                    OffsetY -= ImgDepthIncrement;
                    break;
                case AdjustImageDirection.Up:
                    OffsetY += ImgDepthIncrement;
                    break;
                case AdjustImageDirection.Left:
                    OffsetX += ImgDepthIncrement;
                    break;
                case AdjustImageDirection.Right:
                    OffsetX -= ImgDepthIncrement;
                    break;
                default:
                    throw new IndexOutOfRangeException();
            }
            ImgDepthAdjusted = ad;
            _AdjustingCount++;
        }

        /// <summary>
        /// LeftRotate adds the rotational increment and RightRotate subtracts it. Any other
        /// direction leaves RotateDegree unchanged but is still counted and still sets
        /// ImgOrientationChanged.
        /// </summary>
        private void DoRotateImage(AdjustImageDirection ad)
        {
            if (ad == AdjustImageDirection.LeftRotate)
            {
                RotateDegree += ImgRotationalIncrement;
            }
            else if (ad == AdjustImageDirection.RightRotate)
            {
                RotateDegree -= ImgRotationalIncrement;
            }
            _RotateCount++;
            ImgOrientationChanged = true;
        }

        /// <summary>
        /// Each of these four commands sets its own flag, which nothing in this class clears, and
        /// requests a refresh immediately instead of waiting for the timer.
        /// </summary>
        private void DoCropImage()
        {
            ImgSizeCropped = true;
            RaisePropertyChanged("EditImageSource");
        }

        private void CancelCropImage()
        {
            ImgSizeRestored = true;
            RaisePropertyChanged("EditImageSource");
        }

        private void DoResetImage()
        {
            ImgResetChanged = true;
            RaisePropertyChanged("EditImageSource");
        }

        private void DoGrayscaleImage()
        {
            ImgModeChanged = true;
            RaisePropertyChanged("EditImageSource");
        }

        /// <summary>
        /// Refresh tick. Both counters are cleared before the notification is raised, so steps made
        /// while it is handled count toward the next tick.
        /// </summary>
        void RaiseImageSourceChanged(object sender, EventArgs e)
        {
            if (_AdjustingCount > 0 || _RotateCount > 0)
            {
                _AdjustingCount = 0;
                _RotateCount = 0;
                RaisePropertyChanged("EditImageSource");
            }
        }

        /// <summary>
        /// Repeat tick. The first tick after StartAdjustImage finds the 100 ms interval and only
        /// switches to 20 ms. Later ticks send rotate directions to DoRotateImage and all others to
        /// DoAdjustImage.
        /// </summary>
        void RaiseAdjustImage(object sender, EventArgs e)
        {
            // TimeSpan.Milliseconds is only the millisecond component. It equals the whole
            // interval here because both intervals are under one second.
            if (_StartAdjustTimer.Interval.Milliseconds == _NormalInterval)
            {
                _StartAdjustTimer.Interval = new TimeSpan(0, 0, 0, 0, _ShorterInterval);
                return;
            }

            if (_AdjustDirection == AdjustImageDirection.LeftRotate || _AdjustDirection == AdjustImageDirection.RightRotate)
            {
                DoRotateImage(_AdjustDirection);
                return;
            }

            DoAdjustImage(_AdjustDirection);
        }
        #endregion Command Methods
    }
}
