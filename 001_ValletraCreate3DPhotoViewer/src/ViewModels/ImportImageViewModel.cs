namespace Valletra.Create3DPhotoViewer.ViewModels
{
    #region NameSpace reference

    using System;
    using System.IO;
    using System.Windows.Input;
    using System.Windows.Forms;
    using System.Windows.Media.Imaging;

    using Valletra.Create3DPhotoViewer;
    using Valletra.Create3DPhotoViewer.Commands;
    using Valletra.Create3DPhotoViewer.Controller;
    using Valletra.Create3DPhotoViewer.Utils;
    using AnaglyphMaker;
    using Valletra.Create3DPhotoViewer.Models;

    #endregion

    /// <summary>
    /// The logic class of import image UI
    /// </summary>
    public class ImportImageViewModel : BaseViewModel, INavItem
    {
        #region Constants

        /// <summary>
        /// Image (JPEG,...) thumbnail size
        /// </summary>
        private const int _MaxImgThumbWidth = 600;

        /// <summary>
        /// Image (JPEG,...) thumbnail size
        /// </summary>
        private const int _MaxImgThumbHeight = 400;

        /// <summary>
        /// Indicate the common JPS file format
        /// </summary>
        private const string _JPS = ".jps";
        
        /// <summary>
        /// Indicate the common image (JPEG) file format
        /// </summary>
        private const string _JPG = ".jpg";
        
        /// <summary>
        /// Indicate the common image (JPEG) file format
        /// </summary>
        private const string _JPEG = ".jpeg";
        
        /// <summary>
        /// Indicate the common image (BMP) file format
        /// </summary>
        private const string _BMP = ".bmp";

        /// <summary>
        /// Indicate the common image (PNG) file format
        /// </summary>
        private const string _PNG = ".png";

        /// <summary>
        /// Indicate the common MPO file format
        /// </summary>
        private const string _MPO = ".mpo";

        #endregion

        #region Data member

        /// <summary>
        /// Command definition for <see cref="NextStepCommand"/>
        /// </summary>
        private DelegateCommand _NextStepCommand;

        /// <summary>
        /// Command definition for <see cref="ChooseLeftImageCommand"/>
        /// </summary>
        private DelegateCommand _ChooseLeftImageCommand;

        /// <summary>
        /// Command definition for <see cref="ChooseRightImageCommand"/>
        /// </summary>
        private DelegateCommand _ChooseRightImageCommand;

        /// <summary>
        /// Command definition for <see cref="SwapLeftRightImgsCommand"/>
        /// </summary>
        private DelegateCommand _SwapLeftRightImgsCommand;

        /// <summary>
        /// Command definition for <see cref="Open2DImageCommand"/>
        /// </summary>
        private DelegateCommand _Open2DImageCommand;

        #region View property

        /// <summary>
        /// Indicated whether left image has been setted or not
        /// </summary>
        private bool _IsLeftImageSelected;
        
        /// <summary>
        /// Indicated whether right image has been setted or not
        /// </summary>
        private bool _IsRightImageSelected;

        #endregion

        /// <summary>
        /// Anaglyph image engine 
        /// </summary>
        private IAnaglyph _AnaglyphMaker = AnaglyphImageMaker.SingleInstance;

        #endregion

        #region Constructor, Destructor, Init methods

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportImageViewModel"/> class.
        /// </summary>
        /// <param name="appController">The main App Controller.</param>
        public ImportImageViewModel(IApplicationController appController)
        {
            _AppController = appController;

            // The engine is a shared single instance, so this flag applies to every user of it,
            // not only this view model; it is recomputed from the entered product key each time a
            // view model is built.
            _AnaglyphMaker.SetRegisterFlag(!this.IsTrialVersion);
        }

        #endregion

        #region Public methods

        public void Activated()
        {
            // ProjectData is kept across mode changes; it is cleared only when another step has
            // flagged it, so returning from editing keeps the loaded pair unless a reset was asked
            // for.
            if (_AppController.ProjectData.ToReset)
            {
                _AppController.ProjectData.Reset();
            }
        }

        public void Deactivated()
        {
        }

        public override bool OnMenuCommand(AppMenuCommands cmd)
        {
            // The base handling runs first and the result is always true, so every command counts
            // as handled here even when the user cancels the file dialog.
            base.OnMenuCommand(cmd);

            switch (cmd)
            {
                case AppMenuCommands.OpenCommonImage:
                    // Common images need two picks: the left dialog comes first and the right
                    // dialog opens only if the left file loaded, so a failed or cancelled left
                    // pick never asks for a right one.
                    string leftImagePath = this.OpenImageFileDialog(true, OpenImageFormat.Common);
                    if (!String.IsNullOrEmpty(leftImagePath))
                    {
                        bool ret = false;
                        try
                        {
                            // A load exception is logged and treated as a failed load, which ends
                            // the command without touching the previews.
                            ret = _AnaglyphMaker.OpenLeftImage(leftImagePath);
                        }
                        catch (Exception e)
                        {
                            UTrace.TraceOut.Error(e);
                        }

                        if (ret)
                        {
                            this.UpdateLeftImageSource();

                            string rightImagePath = this.OpenImageFileDialog(false, OpenImageFormat.Common);
                            if (!String.IsNullOrEmpty(rightImagePath))
                            {
                                this.HandleImageFile(rightImagePath, AppMenuCommands.OpenCommonImage, false);
                            }
                        }
                    }
                    break;
                case AppMenuCommands.OpenMPOImage:
                case AppMenuCommands.OpenJPSImage:
                case AppMenuCommands.OpenSidebySideImage:
                case AppMenuCommands.OpenOverUnderImage:
                    // None stays only if a new command joins this case without a branch below;
                    // OpenImageFormat.None has no filter or title and never passes the file check,
                    // so such a dialog would return nothing.
                    OpenImageFormat imageFormat = OpenImageFormat.None;
                    if (cmd.Equals(AppMenuCommands.OpenMPOImage))
                    {
                        imageFormat = OpenImageFormat.MPO;
                    }
                    else if (cmd.Equals(AppMenuCommands.OpenJPSImage))
                    {
                        imageFormat = OpenImageFormat.JPS;
                    }
                    else if (cmd.Equals(AppMenuCommands.OpenSidebySideImage))
                    {
                        imageFormat = OpenImageFormat.SidebySide;
                    }
                    else if (cmd.Equals(AppMenuCommands.OpenOverUnderImage))
                    {
                        imageFormat = OpenImageFormat.OverUnder;
                    }

                    string fileName = this.OpenImageFileDialog(false, imageFormat);
                    if (!String.IsNullOrEmpty(fileName))
                    {
                        // Special formats hold both views in one file, so they always take the
                        // left-image path in HandleImageFile.
                        this.HandleSpecialImageFile(fileName, cmd);        
                    }
                    break;
                case AppMenuCommands.Open2DImage:
                    string twoDImageName = this.OpenImageFileDialog(false, OpenImageFormat.TwoDImage);
                    if (!String.IsNullOrEmpty(twoDImageName))
                    {
                        this.Handle2DImageFile(twoDImageName);
                    }
                    break;
                default:
                    break;
            }

            return true;
        }

        #endregion

        #region Interface implementation - INavItem

        #region Command property

        /// <summary>
        /// Command for "NextStep"
        /// </summary>
        public ICommand NextStepCommand
        {
            get
            {
                if (_NextStepCommand == null)
                {
                    _NextStepCommand = new DelegateCommand(this.GoToNextStep);
                }
                return _NextStepCommand;
            }
        }

        /// <summary>
        /// Command for "ChooseLeftImage"
        /// </summary>
        public ICommand ChooseLeftImageCommand
        {
            get
            {
                if (_ChooseLeftImageCommand == null)
                {
                    _ChooseLeftImageCommand = new DelegateCommand(this.BrowseLeftImage);
                }
                return _ChooseLeftImageCommand;
            }
        }

        /// <summary>
        /// Command for "ChooseRightImage"
        /// </summary>
        public ICommand ChooseRightImageCommand
        {
            get
            {
                if (_ChooseRightImageCommand == null)
                {
                    _ChooseRightImageCommand = new DelegateCommand(this.BrowseRightImage);
                }
                return _ChooseRightImageCommand;
            }
        }

        /// <summary>
        /// Command for switching left and right image
        /// </summary>
        public ICommand SwapLeftRightImgsCommand
        {
            get
            {
                if (_SwapLeftRightImgsCommand == null)
                {
                    _SwapLeftRightImgsCommand = new DelegateCommand(this.SwapLeftRightImgs);
                }
                return _SwapLeftRightImgsCommand;
            }
        }

        public ICommand Open2DImageCommand
        {
            get
            {
                if (_Open2DImageCommand == null)
                {
                    _Open2DImageCommand = new DelegateCommand(this.Open2DImage);
                }

                return _Open2DImageCommand;
            }
        }
        #endregion

        #endregion

        #region Command methods

        /// <summary>
        /// Open a 2D image file
        /// </summary>
        private void Open2DImage()
        {
            OnMenuCommand(AppMenuCommands.Open2DImage);
        }

        /// <summary>
        /// Go to the next step of the creating process
        /// </summary>
        private void GoToNextStep()
        {
            // Leaving import goes through the controller, which owns the mode switch; this view
            // model only names the from and to modes.
            _AppController.ChangeMode(AppMode.ImportImage,
                AppMode.EditImage);
        }

        /// <summary>
        /// Browse the left image source
        /// </summary>
        private void BrowseLeftImage()
        {
            this.BrowseImage(true);
        }

        /// <summary>
        /// Browse the right image source
        /// </summary>
        private void BrowseRightImage()
        {
            this.BrowseImage(false);
        }

        /// <summary>
        /// Browse the left image or right image source
        /// </summary>
        /// <param name="isLeft">Indicate wether open a left image</param>
        private void BrowseImage(bool isLeft)
        {
            OpenImageFormat imageFormat = OpenImageFormat.None;
            // The All filter lets the user pick the layout through the filter drop-down; the
            // chosen filter comes back in imageFormat and decides how the file is read.
            string filePath = this.OpenImageFileDialog(isLeft, OpenImageFormat.All, ref imageFormat);
            if (!String.IsNullOrEmpty(filePath))
            {
                switch (imageFormat)
                {
                    case OpenImageFormat.SidebySide:
                        this.HandleSpecialImageFile(filePath, AppMenuCommands.OpenSidebySideImage);
                        break;
                    case OpenImageFormat.OverUnder:
                        this.HandleSpecialImageFile(filePath, AppMenuCommands.OpenOverUnderImage);
                        break;
                    case OpenImageFormat.TwoDImage:
                        this.Handle2DImageFile(filePath);
                        break;
                    // CommonAndMPO (the first filter) and None land here, so the extension
                    // decides: .mpo and .jps are read as stereo files, anything else as one side
                    // of a pair.
                    default:
                        if (this.IsMPOFile(filePath))
                        {
                            this.HandleSpecialImageFile(filePath, AppMenuCommands.OpenMPOImage);
                        }
                        else if (this.IsJPSFile(filePath))
                        {
                            this.HandleSpecialImageFile(filePath, AppMenuCommands.OpenJPSImage);
                        }
                        else
                        {
                            this.HandleImageFile(filePath, AppMenuCommands.OpenCommonImage, isLeft);
                        }
                        break;                        
                }
            }
        }

        /// <summary>
        /// Open a file dialog
        /// </summary>
        /// <param name="isLeftImg">Indicate wether open a left image</param>
        /// <param name="imgFormat">The image format to open</param>
        /// <returns>Image file name</returns>
        private string OpenImageFileDialog(bool isLeftImg, OpenImageFormat imgFormat)
        {
            OpenImageFormat type = OpenImageFormat.None;
            // The concrete format is thrown away; callers that need it use the ref overload.
            return OpenImageFileDialog(isLeftImg, imgFormat, ref type);
        }

        private string OpenImageFileDialog(bool isLeftImg, 
            OpenImageFormat imgFormat, ref OpenImageFormat concreteImgFormat)
        {
            string retVal = string.Empty;
            OpenFileDialog fileDlg = new OpenFileDialog();
            // A stale remembered folder (deleted or on a removed drive) falls back to My Pictures
            // so the dialog never opens on a missing path.
            if (String.IsNullOrEmpty(_AppController.LatestFolderPath) ||
                !Directory.Exists(_AppController.LatestFolderPath))
            {
                fileDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            }
            else
            {
                fileDlg.InitialDirectory = _AppController.LatestFolderPath; // Preset at first, maybe it will be overwritten later
            }

            // Each format has its own filter and title resource. For All, the filter resource must
            // list its entries in the order read back by FilterIndex further down, or the chosen
            // layout is misread.
            switch (imgFormat)
            {
                case OpenImageFormat.MPO:
                    fileDlg.Filter = _AppController.GetStringResource("ImportImg_MPOImageFilter");
                    break;
                case OpenImageFormat.JPS:
                    fileDlg.Filter = _AppController.GetStringResource("ImportImg_JPSImageFilter");
                    break;
                case OpenImageFormat.Common:
                    fileDlg.Filter = _AppController.GetStringResource("ImportImg_CommonImageFilter");
                    break;
                case OpenImageFormat.All:
                    fileDlg.Filter = _AppController.GetStringResource("ImportImg_AllImageFilter");
                    break;
                case OpenImageFormat.SidebySide:
                    fileDlg.Filter = _AppController.GetStringResource("ImportImg_SidebySideImageFilter");
                    break;
                case OpenImageFormat.OverUnder:
                    fileDlg.Filter = _AppController.GetStringResource("ImportImg_OverUnderImageFilter");
                    break;
                case OpenImageFormat.TwoDImage:
                    fileDlg.Filter = _AppController.GetStringResource("ImportImg_2DImageFilter");
                    break;
            }

            switch (imgFormat)
            {
                case OpenImageFormat.MPO:
                    fileDlg.Title = _AppController.GetStringResource("ImportImg_OpenMPOImage");
                    break;
                case OpenImageFormat.JPS:
                    fileDlg.Title = _AppController.GetStringResource("ImportImg_OpenJPSImage");
                    break;
                case OpenImageFormat.Common:
                case OpenImageFormat.All:
                    fileDlg.Title = isLeftImg ? _AppController.GetStringResource("ImportImg_OpenLeftImage") : 
                        _AppController.GetStringResource("ImportImg_OpenRightImage");
                    break;
                case OpenImageFormat.SidebySide:
                    fileDlg.Title = _AppController.GetStringResource("ImportImg_OpenSidebySideImage"); 
                    break;
                case OpenImageFormat.OverUnder:
                    fileDlg.Title = _AppController.GetStringResource("ImportImg_OpenOverUnderImage"); 
                    break;
                case OpenImageFormat.TwoDImage:
                    fileDlg.Title = _AppController.GetStringResource("ImportImg_Open2DImage"); 
                    break;
            }
            
            if (fileDlg.ShowDialog() == DialogResult.OK)
            {
                // The file is checked against the requested format only. For All, the check
                // accepts the union of extensions, so a .png picked under the side-by-side filter
                // still passes here.
                if (this.IsSourceFileValid(fileDlg.FileName, imgFormat))
                {
                    retVal = fileDlg.FileName;
                    // The folder is remembered only after a valid pick, so cancelled or rejected
                    // dialogs keep the last good folder.
                    _AppController.LatestFolderPath = Path.GetDirectoryName(retVal);
                    // The saved anaglyph name comes from the file that holds the left view: the
                    // left image of a pair, or the single file of a stereo or 2D import, also when
                    // picked through the right image's All filter. A right image of a pair never
                    // changes it.
                    if (isLeftImg || this.IsMPOFile(retVal) || this.IsJPSFile(retVal) || imgFormat == OpenImageFormat.JPS ||
                        (imgFormat == OpenImageFormat.All && fileDlg.FilterIndex > 1) ||
                        imgFormat == OpenImageFormat.SidebySide || imgFormat == OpenImageFormat.OverUnder ||
                        imgFormat == OpenImageFormat.TwoDImage)
                    {
                        _AppController.ProjectData.SavedAnaglyphImageName = Path.GetFileNameWithoutExtension(retVal); // Save for generating anaglyph image
                    }

                    // Get the concrete image format
                    if (imgFormat == OpenImageFormat.All)
                    {
                        // FilterIndex is 1-based. Any index past 4 leaves the caller's format
                        // unchanged (None from BrowseImage), which then falls back to extension
                        // sniffing.
                        switch (fileDlg.FilterIndex)
                        {
                            case 1:
                                concreteImgFormat = OpenImageFormat.CommonAndMPO;
                                break;
                            case 2:
                                concreteImgFormat = OpenImageFormat.SidebySide;
                                break;
                            case 3:
                                concreteImgFormat = OpenImageFormat.OverUnder;
                                break;
                            case 4:
                                concreteImgFormat = OpenImageFormat.TwoDImage;
                                break;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Switch left image and right image
        /// </summary>
        private void SwapLeftRightImgs()
        {
            // The engine and ProjectData each hold their own left/right state; both must be
            // swapped together or the previews and the generated anaglyph go out of step.
            _AnaglyphMaker.ExchangeLeftAndRight();
            _AppController.ProjectData.SwapLeftRightImage();
            this.RaisePropertyChanged("LeftImageSource");
            this.RaisePropertyChanged("RightImageSource");
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Reset UI after one round of import image
        /// </summary>
        /// <param name="resetEngine">Indicate whether engine need to be reset</param>
        private void Reset(bool resetEngine)
        {
            // Passing false keeps the engine's images, which matters after a 2D load where the
            // engine has just been given a new source.
            if (resetEngine)
            {
                _AnaglyphMaker.ReleaseAllImages();
            }

            // Clean images
            LeftImageSource = null;
            RightImageSource = null;

            // Reset UI
            IsLeftImageSelected = false;
            IsRightImageSelected = false;
        }

        /// <summary>
        /// Handle image file which is a MPO or a JPS file
        /// </summary>
        /// <param name="path">The file path</param>
        /// <param name="cmd">App Command</param>
        private void HandleSpecialImageFile(string path, AppMenuCommands cmd)
        {
            // Only stereo layouts come through here; common images are ignored because they need
            // to know which side they belong to.
            if (cmd != AppMenuCommands.OpenCommonImage)
            {
                this.HandleImageFile(path, cmd, true);
            }
        }
        
        /// <summary>
        /// Handle image file
        /// </summary>
        /// <param name="path">The file path</param>
        /// <param name="cmd">App Command</param>
        /// <param name="isLeft">Indicate wether open a left image</param>
        private void HandleImageFile(string path, AppMenuCommands cmd, bool isLeft)
        {
            // The wait cursor is an app-wide override; every return path below must clear it, or
            // the cursor stays busy after the import.
            System.Windows.Input.Mouse.PrimaryDevice.OverrideCursor = System.Windows.Input.Cursors.Wait;

            bool ret = false;
            switch (cmd)
            {
                case AppMenuCommands.OpenMPOImage:
                    ret = _AnaglyphMaker.OpenMPOFile(path);
                    break;
                case AppMenuCommands.OpenJPSImage:
                case AppMenuCommands.OpenSidebySideImage:
                    ret = _AnaglyphMaker.OpenSideBySideImage(path);
                    break;
                case AppMenuCommands.OpenOverUnderImage:
                    ret = _AnaglyphMaker.OpenUpAndDownImage(path);
                    break;
                // One side of a pair updates only its own preview and returns early, so the other
                // side's preview is kept. The preview updates even if the load failed and shows
                // whatever bitmap the engine still holds.
                case AppMenuCommands.OpenCommonImage:
                    if (isLeft)
                    {
                        ret = _AnaglyphMaker.OpenLeftImage(path);
                        this.UpdateLeftImageSource();
                    }
                    else
                    {
                        ret = _AnaglyphMaker.OpenRightImage(path);
                        this.UpdateRightImageSource();
                    }

                    System.Windows.Input.Mouse.PrimaryDevice.OverrideCursor = null;
                    return;
                default:
                    break;
            }

            // Stereo formats fill both sides at once, so both previews refresh, but only on
            // success; a failed load keeps the old previews.
            if (ret)
            {
                this.UpdateLeftImageSource();
                this.UpdateRightImageSource();
            }

            System.Windows.Input.Mouse.PrimaryDevice.OverrideCursor = null;
        }

        private void Handle2DImageFile(string path)
        {
            System.Windows.Input.Mouse.PrimaryDevice.OverrideCursor = System.Windows.Input.Cursors.Wait;

            // Waiting for last generation end
            bool isOperationEnded = false;
            // This busy-waits on the UI thread until earlier engine work finishes, so the window
            // does not respond meanwhile; the engine must report true at some point or this never
            // returns.
            do
            {
                _AnaglyphMaker.IsAllThreadsEnded(out isOperationEnded);
            } while (!isOperationEnded);

            bool ret = false;

            try
            {
                ret = _AnaglyphMaker.Open2DImage(path);
            }
            catch (Exception ex)
            {
                UTrace.TraceOut.Error(ex);
            }

            if (ret)
            {
                // Set new gray scale image thread event for new source 2D image
                _AnaglyphMaker.SetGrayScaleImageThreadEvent();

                // Reset UI
                this.Reset(false);
                // A 2D import has no left/right previews, so both are cleared while the engine
                // images stay, and the project is marked changed.
                _AppController.ProjectData.Changed = true;

                // Waiting for the gray image ready
                isOperationEnded = false;
                do
                {
                    _AnaglyphMaker.IsAllThreadsEnded(out isOperationEnded);
                } while (!isOperationEnded);


                // Editing opens only after the engine threads report that they have ended.
                this.GoToNextStep();
            }

            System.Windows.Input.Mouse.PrimaryDevice.OverrideCursor = null;
        }

        /// <summary>
        /// Check wether it's a MPO image or not
        /// </summary>
        /// <param name="path">The file path</param>
        /// <returns>True if it is, false if else</returns>
        private bool IsMPOFile(string path)
        {
            // The match is on the file name ending and ignores case, so "PHOTO.MPO" counts; the
            // file contents are not checked.
            return path.EndsWith(ImportImageViewModel._MPO, true, null);
        }

        /// <summary>
        /// Check wether it's a JPS image or not
        /// </summary>
        /// <param name="path">The file path</param>
        /// <returns>True if it is, false if else</returns>
        private bool IsJPSFile(string path)
        {
            return path.EndsWith(ImportImageViewModel._JPS, true, null);
        }

        /// <summary>
        /// Update controls to display left "imported" image
        /// </summary>
        private void UpdateLeftImageSource()
        {
            int bitmapNativeHandle = 0;
            uint imgWidth = 0, imgHeight = 0;
            // A zero handle means the engine has no left image, and the preview is then left as it
            // was.
            _AnaglyphMaker.GetLeftImageBitmap(out bitmapNativeHandle);
            if (bitmapNativeHandle != 0)
            {
                // Generate thumbnail
                _AnaglyphMaker.GetLeftImageWidthAndHeight(out imgWidth, out imgHeight);
                uint thumbWidth = 0, thumbHeight = 0;
                // The thumbnail keeps the aspect ratio within 600 x 400; smaller images are
                // converted at full size.
                if (this.ScaleImgThumbnailSize(imgWidth, imgHeight, out thumbWidth, out thumbHeight))
                {
                    // Requires thumbnail BitmapSource
                    LeftImageSource = UtilityFunctions.FromHBitmap(bitmapNativeHandle, thumbWidth, thumbHeight);
                }
                else
                {
                    // Mere conversion, no more operations
                    LeftImageSource = UtilityFunctions.FromHBitmap(bitmapNativeHandle);
                }
            }
        }

        /// <summary>
        /// Update controls to display right "imported" image
        /// </summary>
        private void UpdateRightImageSource()
        {
            int bitmapNativeHandle = 0;
            uint imgWidth = 0, imgHeight = 0;
            _AnaglyphMaker.GetRightImageBitmap(out bitmapNativeHandle);
            if (bitmapNativeHandle != 0)
            {
                // Generate thumbnail
                _AnaglyphMaker.GetRightImageWidthAndHeight(out imgWidth, out imgHeight);
                uint thumbWidth = 0, thumbHeight = 0;
                if (this.ScaleImgThumbnailSize(imgWidth, imgHeight, out thumbWidth, out thumbHeight))
                {
                    // Requires thumbnail BitmapSource
                    RightImageSource = UtilityFunctions.FromHBitmap(bitmapNativeHandle, thumbWidth, thumbHeight);
                }
                else
                {
                    // Mere conversion, no more operations
                    RightImageSource = UtilityFunctions.FromHBitmap(bitmapNativeHandle);
                }
            }
        }

        /// <summary>
        /// Scale image thumbnail size for display
        /// </summary>
        /// <param name="imgWidth">Image width</param>
        /// <param name="imgHeight">Image height</param>
        /// <param name="thumbWidth">Thumbnail image width</param>
        /// <param name="thumbHeight">Thumnbnail image height</param>
        /// <returns>False if no scaling operation is needed</returns>
        private bool ScaleImgThumbnailSize(uint imgWidth, uint imgHeight, out uint thumbWidth, out uint thumbHeight)
        {
            // The outputs default to the source size, which is what the caller uses when false
            // comes back.
            thumbWidth = imgWidth;
            thumbHeight = imgHeight;
            // This test is strict, so an image exactly 600 wide or 400 high still goes on to
            // scaling. For example, 600 x 300 takes the width branch and stays 600 x 300.
            if (ImportImageViewModel._MaxImgThumbWidth > imgWidth && ImportImageViewModel._MaxImgThumbHeight > imgHeight)
            {
                return false;
            }

            // When both sides are too big, scale to height 400 first and fall back to width 600 if
            // that is still too wide. For example, 3000 x 1000 gives 1200 wide, which is over 600,
            // so the result is 600 x 200; 1200 x 1200 gives 400 x 400.
            if (ImportImageViewModel._MaxImgThumbWidth < imgWidth && ImportImageViewModel._MaxImgThumbHeight < imgHeight)
            {
                // Both of width and height need be scaled
                // Check which one is larger after scaling
                uint scaledWidth = ImportImageViewModel._MaxImgThumbHeight * imgWidth / imgHeight;
                if (ImportImageViewModel._MaxImgThumbWidth < scaledWidth)
                {
                    // Width value will larger than \ImportImageViewModel._MaxImgWidth after scaled by \ImportImageViewModel._MaxImgHeight
                    // So we need to modify both of them
                    thumbWidth = ImportImageViewModel._MaxImgThumbWidth;
                    thumbHeight = ImportImageViewModel._MaxImgThumbWidth * imgHeight / imgWidth;
                }
                else
                {
                    thumbWidth = scaledWidth;
                    thumbHeight = ImportImageViewModel._MaxImgThumbHeight;
                }
            }
            else if (ImportImageViewModel._MaxImgThumbWidth <= imgWidth && ImportImageViewModel._MaxImgThumbHeight >= imgHeight)
            {
                // width value will larger than \ImportImageViewModel._MaxImgWidth after scaled by \ImportImageViewModel._MaxImgHeight
                thumbWidth = ImportImageViewModel._MaxImgThumbWidth;
                // Only the width is over the limit here, or just at it, while the height is within
                // it. For example, 1200 x 300 gives 600 x 150.
                thumbHeight = ImportImageViewModel._MaxImgThumbWidth * imgHeight / imgWidth;
            }
            else
            {
                // Height Value will larger than \ImportImageViewModel._MaxImgHeight after scaled by \ImportImageViewModel._MaxImgWidth
                thumbWidth = ImportImageViewModel._MaxImgThumbHeight * imgWidth / imgHeight;
                thumbHeight = ImportImageViewModel._MaxImgThumbHeight;
            }

            return true;
        }

        /// <summary>
        /// Check whether source file (left image) is valid
        /// </summary>
        /// <param name="fileName">Source file name</param>
        /// <param name="imgFormat">Image format</param>
        /// <returns>Return true if a valid file; false otherwise. This function does not raise any exception. </returns>
        private bool IsSourceFileValid(string fileName, OpenImageFormat imgFormat)
        {
            bool ret = false;
            // Path.GetExtension returns the dot included, so it is compared against the
            // dot-prefixed constants, ignoring case.
            string fileExtension = Path.GetExtension(fileName);

            switch (imgFormat)
            {
                case OpenImageFormat.MPO:
                    if (String.Compare(fileExtension, _MPO, true) == 0)
                    {
                        ret = true;
                    }
                    break;
                case OpenImageFormat.JPS:
                    if (String.Compare(fileExtension, _JPS, true) == 0)
                    {
                        ret = true;
                    }
                    break;
                case OpenImageFormat.Common:
                    if ((String.Compare(fileExtension, _JPG, true) == 0) ||
                        (String.Compare(fileExtension, _JPEG, true) == 0) ||
                        (String.Compare(fileExtension, _BMP, true) == 0) ||
                        (String.Compare(fileExtension, _PNG, true) == 0))
                    {
                        ret = true;
                    }
                    break;
                case OpenImageFormat.All:
                    if ((String.Compare(fileExtension, _JPG, true) == 0) ||
                        (String.Compare(fileExtension, _JPEG, true) == 0) ||
                        (String.Compare(fileExtension, _BMP, true) == 0) ||
                        (String.Compare(fileExtension, _PNG, true) == 0) ||
                        (String.Compare(fileExtension, _MPO, true) == 0) ||
                        (String.Compare(fileExtension, _JPS, true) == 0))
                    {
                        ret = true;
                    }
                    break;
                case OpenImageFormat.SidebySide:
                case OpenImageFormat.OverUnder:
                // The stereo layouts and 2D images accept JPEG only, even though the common pair
                // also allows BMP and PNG.
                case OpenImageFormat.TwoDImage:
                    if (String.Compare(fileExtension, _JPG, true) == 0 ||
                        (String.Compare(fileExtension, _JPEG, true) == 0))
                    {
                        ret = true;
                    }
                    break;
                default:
                    break;
            }

            return ret;
        }
        #endregion 

        #region View Property

        /// <summary>
        /// The accesser of left image source
        /// </summary>
        public BitmapSource LeftImageSource
        {
            get
            {
                return _AppController.ProjectData.LeftImageSource;
            }
            set
            {
                _AppController.ProjectData.LeftImageSource = value;
                // The selected flag follows the image, so setting null also clears selection and
                // disables swapping and the next step.
                IsLeftImageSelected = (value != null);
                RaisePropertyChanged("DisableSwappingImgs");
                RaisePropertyChanged("EnableNextStep");
                RaisePropertyChanged("LeftImageSource");
            }
        }
        /// <summary>
        /// The accesser of right image source
        /// </summary>
        public BitmapSource RightImageSource
        {
            get
            {
                return _AppController.ProjectData.RightImageSource;
            }
            set
            {
                _AppController.ProjectData.RightImageSource = value;
                IsRightImageSelected = (value != null);

                RaisePropertyChanged("DisableSwappingImgs");
                RaisePropertyChanged("EnableNextStep");
                RaisePropertyChanged("RightImageSource");
            }
        }

        /// <summary>
        /// Left image selection state
        /// </summary>
        public bool IsLeftImageSelected
        {
            get
            {
                return (_IsLeftImageSelected);
            }
            set
            {
                _IsLeftImageSelected = value;
                RaisePropertyChanged("IsLeftImageSelected");
            }
        }

        /// <summary>
        /// Right image selection state
        /// </summary>
        public bool IsRightImageSelected
        {
            get
            {
                return (_IsRightImageSelected);
            }
            set
            {
                _IsRightImageSelected = value;
                RaisePropertyChanged("IsRightImageSelected");
            }
        }

        /// <summary>
        /// The ability of image swapping
        /// </summary>
        public bool DisableSwappingImgs
        {
            get
            {
                // Swapping and the next step need both previews; EnableNextStep is the inverse of
                // this, so they are always enabled together.
                return !(IsLeftImageSelected && IsRightImageSelected);
            }
        }

        public bool EnableNextStep
        {
            get
            {
                return !this.DisableSwappingImgs;
            }
        }

        /// <summary>
        /// Indicate whether trial version or not. 
        /// </summary>
        public bool IsTrialVersion
        {
            get
            {
                // The key status is checked on every read, so the result follows the key as it
                // stands at that moment.
                return UtilityFunctions.CheckProductStatus(_AppController.EnteredProductKey) == UtilityFunctions.ProductStatus.Trial;
            }
        }
        #endregion

        /// <summary>
        /// The All filter maps FilterIndex 1 to 4 onto CommonAndMPO, SidebySide, OverUnder and
        /// TwoDImage; CommonAndMPO is only ever produced that way.
        /// </summary>
        enum OpenImageFormat 
        {
            None = 0,
            Common,
            MPO,
            JPS,
            CommonAndMPO,
            SidebySide,
            OverUnder,
            TwoDImage,
            All,
        }
    }
}
