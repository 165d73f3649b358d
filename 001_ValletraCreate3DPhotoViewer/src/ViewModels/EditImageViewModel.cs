/*
 * Drives the image-editing step: it owns an adjust and a crop child view model that share one
 * anaglyph maker, forwards view events to them, and turns their pending-change flags into a new
 * displayed bitmap. The EditImageSource getter does that work: each read after a
 * RaisePropertyChanged("EditImageSource") applies the first pending change in a fixed priority
 * order, clears its flag and rebuilds the bitmap at the current thumb size. Activated and
 * Deactivated must be called in pairs, since they add and remove the forwarding of the adjust
 * model's property changes. Saving writes through a temporary file, copies it to the chosen path
 * and returns to the import step.
 */
using System;
using System.Linq;
using Valletra.Create3DPhotoViewer.Controller;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing;
using AnaglyphMaker;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows;
using Valletra.Create3DPhotoViewer.Utils;
using Valletra.Create3DPhotoViewer.Models;
using Valletra.Create3DPhotoViewer.Commands;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using Brushes = System.Windows.Media.Brushes;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;
using Point = System.Windows.Point;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
    public class EditImageViewModel : BaseViewModel, INavItem
    {
        /// <summary>
        /// Construct a view model for the related view
        /// </summary>
        public EditImageViewModel(IApplicationController appController)
        {
            _AppController = appController;
            // The _AnaglyphMaker field initializer has already run before this body, so both child
            // view models receive the same maker instance that this class later drives directly.
            this.AdjustCtrl = new AdjustImageActionViewModel(_AppController.GetStringResource("EditImg_Adjust"), _AppController, _AnaglyphMaker);
            this.CropCtrl = new CropImageActionViewModel(_AppController.GetStringResource("EditImg_Crop"), _AnaglyphMaker, _AppController);
        }

        public void Activated()
        {
            // Each call adds a handler, so a second Activated without a Deactivated in between
            // would forward every adjust-model change twice.
            AdjustCtrl.PropertyChanged += OnImageActionVMPropertyChanged;
            AdjustCtrl.Activated();
            CropCtrl.Activated();
            // A new or changed project drops the cached image; raising EditImageSource makes the
            // binding re-read the getter, whose first branch then regenerates the anaglyph.
            if (_AppController.ProjectData.Changed)
            {
                Reset();
                // Trigger to update EditImageSource.
                this.RaisePropertyChanged("EditImageSource");
            }
        }

        public void Deactivated()
        {
            // Removes the forwarding added in Activated so the adjust model no longer raises
            // changes on this view model while it is inactive.
            AdjustCtrl.PropertyChanged -= OnImageActionVMPropertyChanged;
            AdjustCtrl.Deactivated();
            CropCtrl.Deactivated();
        }

        #region Events form the View

        public void OnEditingImgThumbSizeChanged(Cursor direction, bool inverseDirection, Point position, double previousWidth, double previousHeight, double width, double height)
        {
            // The setters ignore sizes that are not above zero, so a collapsed thumb keeps its
            // last size; the crop model gets both the old and new sizes to move its selection.
            ImgThumbWidth = width;
            ImgThumbHeight = height;
            CropCtrl.OnAnaglyphImgThumbSizeChanged(direction, inverseDirection, position, previousWidth, previousHeight, width, height);
        }

        public void OnEditingImgThumbDoubleClick()
        {
            // While the crop tool is shown, a double click is not taken as a full-screen request.
            if (!this.ShowCropCtrl)
            {
                this.FullScreenImage();
            }
        }

        public void OnEditImgAreaSizeChanged(double oldWidth, double oldHeight, double width, double height)
        {
            // Zero old sizes come from the first layout pass; skipping them avoids dividing by
            // zero and leaves the thumb size unchanged.
            if (Math.Abs(oldWidth - 0) > double.Epsilon && Math.Abs(oldHeight - 0) > double.Epsilon && this._EditImageSource != null)
            {
                // Region of image thumb should keep the same ratio while view switched.
                ImgThumbWidth = ImgThumbWidth * width / oldWidth;
                // Each side scales by its own ratio: a 600-wide thumb in an area growing from 1000
                // to 1200 becomes 720; the flag makes the getter take the resize branch and redraw
                // at the new size.
                ImgThumbHeight = ImgThumbHeight * height / oldHeight;
                _IsImgThumbResized = true;
                this.RaisePropertyChanged("EditImageSource");
            }
        }

        public void OnKeyboardInput(System.Windows.Input.Key key)
        {
            AdjustCtrl.OnKeyboardInput(key);
        }

        /// <summary>
        /// Returns false when the user cancels the save dialog or the image cannot be written.
        /// </summary>
        public override bool OnMenuCommand(AppMenuCommands cmd)
        {
            // not care about other commands now
            if (cmd == AppMenuCommands.SaveImage)
            {
                // Only SaveImage has its own behaviour here; its result is passed back so callers
                // can tell whether the image was written.
                return SaveAnaglyphImageToFile();
            }

 	        // Every other command is handed to the base handler and reported as handled.
 	        base.OnMenuCommand(cmd);
            return true;
        }

        public void StartAdjustImage(AdjustImageDirection direction)
        {
            AdjustCtrl.StartAdjustImage(direction);
        }

        public void StopAdjustImage()
        {
            AdjustCtrl.StopAdjustImage();
        }

        #endregion

        #region Commands
        public ICommand PreviousStepCommand
        {
            get
            {
                // Commands are created on first read and cached, so the view always binds to the
                // same instance.
                if (this._PreviousStepCommand == null)
                {
                    this._PreviousStepCommand = new DelegateCommand(() => this.GoToPreviousStep());
                }
                return this._PreviousStepCommand;
            }
        }

        public ICommand FullScreenImageCommand
        {
            get
            {
                if (this._FullScreenImageCommand == null)
                {
                    this._FullScreenImageCommand = new DelegateCommand(() => this.FullScreenImage());
                }
                return this._FullScreenImageCommand;
            }
        }

        public ICommand SaveImageCommand
        {
            get
            {
                if (this._SaveImageCommand == null)
                {
                    this._SaveImageCommand = new DelegateCommand(() => this.SaveImage());
                }
                return this._SaveImageCommand;
            }
        }
        #endregion

        #region Private members & methods

        /// <summary>
        /// Widest bitmap, in pixels, built for the first display of a new project; wider anaglyphs
        /// are scaled down to it keeping their aspect ratio.
        /// </summary>
        private const int _MaxImgThumbWidth = 1280;

        private DelegateCommand _PreviousStepCommand;
        private DelegateCommand _FullScreenImageCommand;
        private DelegateCommand _SaveImageCommand;

        private ImageSource _EditImageSource = null;
        private Stretch _EditImageSourceStretch = Stretch.Uniform;
        private double _ImgThumbWidth = 0;
        private double _ImgThumbHeight = 0;
        /// <summary>
        /// Set when the edit area resizes so the next EditImageSource read knows the redraw is due
        /// to a size change and not an unexpected update.
        /// </summary>
        private bool _IsImgThumbResized = false;

        /// <summary>
        /// The same instance is handed to both child view models, so the operations they trigger
        /// and the ones this class calls act on one anaglyph.
        /// </summary>
        private IAnaglyph _AnaglyphMaker = AnaglyphImageMaker.SingleInstance;

        private void Reset()
        {
            // Only clears the cache; the bitmap is rebuilt on the next getter read.
            _EditImageSource = null;
        }

        private void SwitchToImageAction(EditImageType type)
        {
        }

        private void GoToPreviousStep()
        {
            // Returns from the edit step to the import step; a successful save uses the same
            // transition after setting ToReset.
            _AppController.ChangeMode(AppMode.EditImage, AppMode.ImportImage);
        }

        private void OnImageActionVMPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Re-raises the child's property name on this view model so bindings that go through
            // it see changes made by the adjust model.
            this.RaisePropertyChanged(e.PropertyName);
        }

        private void FullScreenImage()
        {
            // The preview gets the currently displayed bitmap at its thumbnail scale; it is null
            // until the getter has first run.
            _AppController.PreviewImgSrc= _EditImageSource;
            _AppController.OnFullScreenChanged(true);
        }

        /// <summary>
        /// Values follow the save dialog's 1-based FilterIndex: None takes 0, so index 1 is Jpg and
        /// index 7 is MPO, and the entries of the filter resource must stay in this order.
        /// </summary>
        private enum SavedImageFormat { None, Jpg, Bmp, Png, Jps, SidebySide, OverUnder, MPO };
        private bool SaveAnaglyphImageToFile()
        {
            SaveFileDialog dlgSave = new SaveFileDialog();
            dlgSave.Title = _AppController.GetStringResource("PreviewImg_Save");
            // Guide current folder to the previously opened folder
            if (String.IsNullOrEmpty(_AppController.LatestSaveAsFolderPath) || !Directory.Exists(_AppController.LatestSaveAsFolderPath))
            {
                dlgSave.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
            }
            else
            {
                dlgSave.InitialDirectory = _AppController.LatestSaveAsFolderPath;
            }
            // The proposed name is the project's saved name, an underscore, then the default name
            // resource; without a saved name only the default name is used.
            if (!String.IsNullOrEmpty(_AppController.ProjectData.SavedAnaglyphImageName))
            {
                dlgSave.FileName = _AppController.ProjectData.SavedAnaglyphImageName;
                dlgSave.FileName += "_";
            }
            dlgSave.FileName += _AppController.GetStringResource("PreviewImg_DefaultFileName");
            dlgSave.Filter = _AppController.GetStringResource("PreviewImg_ImageFilter");
            dlgSave.FilterIndex = 1;

            DialogResult result = dlgSave.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // The folder is remembered before writing, so the next dialog opens there even if
                // this save fails.
                _AppController.LatestSaveAsFolderPath = Path.GetDirectoryName(dlgSave.FileName);
                Mouse.PrimaryDevice.OverrideCursor = Cursors.Wait;

                // The maker writes to a fixed file in the temp folder chosen by format; Jps
                // content is side-by-side in a .jps file, while SidebySide and OverUnder both go
                // to a .jpg.
                string tempfile = GetTemporaryPathToSave((SavedImageFormat)dlgSave.FilterIndex);
                // A FilterIndex outside 1 to 7 matches no case, so nothing is written and the temp
                // path is the bare folder, which makes the copy below fail and the method return
                // false.
                switch ((SavedImageFormat)dlgSave.FilterIndex)
                {
                    case SavedImageFormat.Jpg:
                    case SavedImageFormat.Bmp:
                    case SavedImageFormat.Png:
                        // The three flat formats all call SaveCrop and differ here only by the
                        // temp file's extension.
                        _AnaglyphMaker.SaveCrop(tempfile);
                        break;

                    case SavedImageFormat.Jps:
                    case SavedImageFormat.SidebySide:
                        _AnaglyphMaker.SaveAsSideBySide(tempfile);
                        break;

                    case SavedImageFormat.OverUnder:
                        _AnaglyphMaker.SaveAsUpAndDown(tempfile);
                        break;

                    case SavedImageFormat.MPO:
                        _AnaglyphMaker.SaveAsMPO(tempfile);
                        break;    
                }

                // unmanaged code needs sleep after saving.
                Thread.Sleep(100);

                // A failed copy is logged and returns false with the project kept; a failed delete
                // of the temporary file is only logged.
                bool copied = false;
                try
                {
                    // Overwrites an existing file of that name; the flag is set before the delete,
                    // so a failed delete still counts as a successful save.
                    File.Copy(tempfile, dlgSave.FileName, true);
                    copied = true;
                    File.Delete(tempfile);
                }
                catch (Exception ex)
                {
                    UTrace.TraceOut.Error(ex);
                    UTrace.TraceOut.Error("Fail to copy or delete anaglyph image in temporary folder.");
                }
                // The wait cursor is cleared on both outcomes before returning.
                Mouse.PrimaryDevice.OverrideCursor = null;
                if (!copied)
                {
                    return false;
                }
                // After a successful save the project is flagged for reset and the view returns to
                // the import step.
                _AppController.ProjectData.ToReset = true;
                _AppController.ChangeMode(AppMode.EditImage, AppMode.ImportImage);
            }
            else if (result == System.Windows.Forms.DialogResult.Cancel)
            {
                // Cancel returns false; a dialog result other than OK or Cancel falls through and
                // returns true without saving.
                return false;
            }
            return true;
        }

        private string GetTemporaryPathToSave(SavedImageFormat format)
        {
            string path = System.IO.Path.GetTempPath();
            // Unknown formats, including None, add no file name and return the bare temp folder
            // path.
            switch (format)
            {
                case SavedImageFormat.Jpg:
                case SavedImageFormat.SidebySide:
                case SavedImageFormat.OverUnder:
                    path += "AnaglyphTmpImg.jpg";
                    break;
                case SavedImageFormat.Bmp:
                    path += "AnaglyphTmpImg.bmp";
                    break;
                case SavedImageFormat.Png:
                    path += "AnaglyphTmpImg.png";
                    break;
                case SavedImageFormat.Jps:
                    path += "AnaglyphTmpImg.jps";
                    break;
                case SavedImageFormat.MPO:
                    path += "AnaglyphTmpImg.mpo";
                    break;
            }
            return path;
        }


        private void SaveImage()
        {
            // The result is dropped here; only the menu-command path reports it.
            SaveAnaglyphImageToFile();
        }

        #endregion

        #region Properties for data binding

        /// <summary>
        /// Reading this property performs the pending edit: branches are tried in order and only
        /// the first whose flag is set runs, so one RaisePropertyChanged applies one change.
        /// Branches that return early build their own bitmap; the rest fall through to redraw the
        /// current anaglyph at the thumb size.
        /// </summary>
        public ImageSource EditImageSource
        {
            get
            {
                uint width = 0;
                uint height = 0;
                int hBitmap = 0;

                if (_AppController.ProjectData.Changed) // Step 1. Get Anaglyph image from library
                {
                    _AnaglyphMaker.Make();  // Call library to generate Anaglyph model
                    _AnaglyphMaker.GetAnaglyphHeight(out height);   // GetCurrentHeight
                    _AnaglyphMaker.GetAnaglyphWidth(out width);     // GetCurrentWidth
                    _AnaglyphMaker.GetAnaglyphBitmap(out hBitmap);  // GetCurrentBitMap

                    // Clearing the flag first makes later reads take the edit branches instead of
                    // regenerating the anaglyph.
                    _AppController.ProjectData.Changed = false;
                    // Uniform lets the view fit this unscaled or 1280-capped bitmap; later reads
                    // switch to None because their bitmaps are already built at thumb size.
                    EditImageSourceStretch = Stretch.Uniform;
                    if (width < _MaxImgThumbWidth)
                    {
                        _EditImageSource = UtilityFunctions.FromHBitmap(hBitmap);
                    }
                    else
                    {
                        // Height keeps the aspect ratio: a 2560 by 1440 anaglyph becomes 1280 by
                        // 720.
                        _EditImageSource = UtilityFunctions.FromHBitmap(hBitmap, _MaxImgThumbWidth, _MaxImgThumbWidth * height / width);
                    }
                    return _EditImageSource;
                }

                if (this.EditImageSourceStretch == Stretch.Uniform)
                {
                    EditImageSourceStretch = Stretch.None;
                }

                if (AdjustCtrl.ImgModeChanged)          // Step 2.1 Change Color mode
                {
                    // The grayscale change is applied with the current depth offsets, then the
                    // shared redraw at the end builds the bitmap.
                    _AnaglyphMaker.SetGrayScale(AdjustCtrl.OffsetX, AdjustCtrl.OffsetY, AdjustCtrl.IsGrayscale);
                    AdjustCtrl.ImgModeChanged = false;
                }
                else if (AdjustCtrl.ImgOrientationChanged) // Step 2.2 Rotate image
                {
                    // Rotation can take a while, so the wait cursor covers just that call.
                    Mouse.PrimaryDevice.OverrideCursor = Cursors.Wait;
                    _AnaglyphMaker.RotateRightImage((float)AdjustCtrl.RotateDegree);
                    Mouse.PrimaryDevice.OverrideCursor = null;

                    AdjustCtrl.ImgOrientationChanged = false;
                }
                else if (AdjustCtrl.ImgSizeCropped) // Step 2.3 Crop image
                {
                    AnaglyphImageData.CroppingScale crop = CropCtrl.GetCroppingScale();
                    _AnaglyphMaker.GetAnaglyphWidth(out width);
                    _AnaglyphMaker.GetAnaglyphHeight(out height);
                    // Crop scales are fractions: Left and Top are measured from their own edges,
                    // Right and Bottom from the far edges. With width 1000, Left 0.1 and Right
                    // 0.2, nLeft is 100 and nRight is 800, so 700 pixels remain.
                    int nLeft = (int)(crop.Left * width);
                    int nTop = (int)(crop.Top * height);
                    int nRight = (int)((1 - crop.Right) * width);
                    int nBottom = (int)((1 - crop.Bottom) * height);

                    _AnaglyphMaker.CropAnaglyph(nLeft, nTop, nRight, nBottom);

                    height = (uint)(nBottom - nTop);
                    width = (uint)(nRight - nLeft);
                    _AnaglyphMaker.GetCropImageBitmap(out hBitmap);

                    // The thumb shrinks by the same fractions, to 0.7 of its width in the example,
                    // so the cropped bitmap keeps its on-screen scale; the crop frame is then
                    // reset to the new thumb size.
                    ImgThumbWidth *= (1.0f - crop.Left - crop.Right);
                    ImgThumbHeight *= (1.0f - crop.Bottom - crop.Top);
                    _EditImageSource = UtilityFunctions.FromHBitmap(hBitmap, (uint)ImgThumbWidth, (uint)ImgThumbHeight);
                    ShowCropCtrl = false;
                    ShowCropCtrlBorder = Brushes.White;
                    CropCtrl.Reset(ImgThumbWidth, ImgThumbHeight);
                    // After a crop the adjust controls are disabled.
                    AdjustCtrl.EnableAdjustCtrl = false;
                    AdjustCtrl.ImgSizeCropped = false;
                    return _EditImageSource;
                }
                else if (AdjustCtrl.ImgSizeRestored) // Step 2.4 Restore size
                {
                    // Restore only hides the crop tool and resets its frame to the current thumb;
                    // the image itself is redrawn unchanged by the shared code below.
                    ShowCropCtrl = false;
                    ShowCropCtrlBorder = Brushes.White;
                    CropCtrl.Reset(ImgThumbWidth, ImgThumbHeight);
                    AdjustCtrl.ImgSizeRestored = false;
                }
                else if (this.AdjustCtrl.ImgResetChanged) // Step 2.5 Reset image
                {
                    // Undoes all edits in the maker and both child models, then shows the full
                    // bitmap with Uniform stretch like a first display, but without the 1280 cap.
                    _AnaglyphMaker.ResetAnaglyph();
                    AdjustCtrl.Reset();
                    CropCtrl.Reset();
                    AdjustCtrl.ImgResetChanged = false;
                    _AnaglyphMaker.GetAnaglyphBitmap(out hBitmap);  // GetCurrentBitMap
                    EditImageSourceStretch = Stretch.Uniform;
                    _EditImageSource = UtilityFunctions.FromHBitmap(hBitmap);
                    return _EditImageSource;
                }
                else if (AdjustCtrl.ImgDepthAdjusted != AdjustImageDirection.None) // Step 2.6 Adjust depth
                {
                    uint nLeftWidth = 0, nLeftHeight = 0;
                    _AnaglyphMaker.GetLeftImageWidthAndHeight(out nLeftWidth, out nLeftHeight);

                    // Check, in case off-set is larger than the result picture's width or height
                    if ((UInt32)Math.Abs(AdjustCtrl.OffsetX) >= nLeftWidth || (UInt32)Math.Abs(AdjustCtrl.OffsetY) >= nLeftHeight)
                    {
                        if ((UInt32)Math.Abs(AdjustCtrl.OffsetX) >= nLeftWidth)
                        {
                            AdjustCtrl.OffsetX = (int)(AdjustCtrl.OffsetX < 0 ? -nLeftWidth : nLeftWidth);
                            if (AdjustCtrl.OffsetX > 0)
                            {
                                AdjustCtrl.EnableAdjustDepth(false, true, false, false);
                            }
                            else
                            {
                                AdjustCtrl.EnableAdjustDepth(true, false, false, false);
                            }
                        }
                        if ((UInt32)Math.Abs(AdjustCtrl.OffsetY) >= nLeftHeight)
                        {
                            AdjustCtrl.OffsetY = (int)(AdjustCtrl.OffsetY < 0 ? -nLeftHeight : nLeftHeight);
                            if (AdjustCtrl.OffsetY > 0)
                            {
                                AdjustCtrl.EnableAdjustDepth(false, false, false, true);
                            }
                            else
                            {
                                AdjustCtrl.EnableAdjustDepth(false, false, true, false);
                            }
                        }
                        
                        // No bitmap is shown when an offset was clamped; the maker is not asked to
                        // apply it, and EnableCropTool becomes false below.
                        _EditImageSource = null;
                    }
                    else
                    {
                        // In-range offsets are applied and the result is scaled to keep one thumb
                        // side: for Left or Right the thumb height stays and the width follows the
                        // ratio, so height 400 with a 1000 by 800 anaglyph gives 500 wide; Up and
                        // Bottom keep the thumb width instead.
                        _AnaglyphMaker.AdjustAnaglyphDepth(AdjustCtrl.OffsetX, AdjustCtrl.OffsetY);
                        _AnaglyphMaker.GetAnaglyphHeight(out height);
                        _AnaglyphMaker.GetAnaglyphWidth(out width);
                        _AnaglyphMaker.GetAnaglyphBitmap(out hBitmap);
                        if (AdjustCtrl.ImgDepthAdjusted == AdjustImageDirection.Left || AdjustCtrl.ImgDepthAdjusted == AdjustImageDirection.Right)
                        {
                            _EditImageSource = UtilityFunctions.FromHBitmap(hBitmap, (uint)ImgThumbHeight * width / height, (uint)ImgThumbHeight);
                        }
                        else if (AdjustCtrl.ImgDepthAdjusted == AdjustImageDirection.Up || AdjustCtrl.ImgDepthAdjusted == AdjustImageDirection.Bottom)
                        {
                            _EditImageSource = UtilityFunctions.FromHBitmap(hBitmap, (uint)ImgThumbWidth, (uint)ImgThumbWidth * height / width);
                        }

                        // All four directions are enabled again once an offset fits.
                        AdjustCtrl.EnableAdjustDepth(true, true, true, true);
                    }

                    AdjustCtrl.ImgDepthAdjusted = AdjustImageDirection.None;

                    AdjustCtrl.EnableCropTool = _EditImageSource != null;
                    return _EditImageSource;
                }
                else if(_IsImgThumbResized)             // Step 3. Thumbnail size changed
                {
                    // Only clears the resize flag; the redraw below uses the new thumb size.
                    _IsImgThumbResized = false;
                }
                else
                { 
                    // Reached when the binding re-reads with no flag set; the image is still
                    // redrawn below.
                    UTrace.TraceOut.Error("EditImage source is updated unexpectedly");
                }

                _AnaglyphMaker.GetAnaglyphBitmap(out hBitmap);
                // Shared redraw for the mode, rotation, restore, resize and unexpected cases: the
                // maker's current anaglyph is scaled to the thumb size.
                _EditImageSource = UtilityFunctions.FromHBitmap(hBitmap, (uint)ImgThumbWidth, (uint)ImgThumbHeight);
                return _EditImageSource;
            }
        }
        
        public Stretch EditImageSourceStretch
        {
            get { return _EditImageSourceStretch; }
            set
            {
                _EditImageSourceStretch = value;
                RaisePropertyChanged("EditImageSourceStretch");
            }
        }

        public AdjustImageActionViewModel AdjustCtrl
        {
            get;
            set;
        }

        public CropImageActionViewModel CropCtrl
        {
            get;
            set;
        }

        /// <summary>
        /// The value lives in the adjust model, so both view models share it; only setting it
        /// through here raises ShowCropCtrl.
        /// </summary>
        public bool ShowCropCtrl
        {
            get 
            {
                return this.AdjustCtrl.ShowCropTool;
            }
            set
            {
                this.AdjustCtrl.ShowCropTool= value;
                RaisePropertyChanged("ShowCropCtrl");
            }
        }

        public SolidColorBrush ShowCropCtrlBorder
        {
            get
            {
                return AdjustCtrl.ShowCropToolBorder;
            }
            // Writes straight to the adjust model and raises no change on this view model.
            set
            {
                AdjustCtrl.ShowCropToolBorder = value;
            }
        }

        public double ImgThumbWidth
        {
            get { return _ImgThumbWidth; }
            set
            {
                // Values at or below double.Epsilon, including zero and negatives, are ignored, so
                // a zero result from resizing or cropping never replaces an existing size.
                if (value > double.Epsilon)
                {
                    _ImgThumbWidth = value;
                }
            }
        }

        public double ImgThumbHeight
        {
            get { return _ImgThumbHeight; }
            set
            {
                if (value > double.Epsilon)
                {
                    _ImgThumbHeight = value;
                }
            }
        }

        #endregion
    }
}
