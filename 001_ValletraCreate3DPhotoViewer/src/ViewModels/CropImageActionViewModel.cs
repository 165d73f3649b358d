/*
 * Tracks a crop rectangle over the anaglyph thumbnail as four margins, each measured inward from a
 * thumbnail edge in thumbnail pixels. OnAnaglyphImgThumbSizeChanged covers two cases. When a
 * previous size is given, it rescales the margins to the new thumbnail size. When the previous
 * size is zero, it treats the call as a drag of the crop handle that the cursor names. A drag that
 * would make the crop narrower or shorter than 40 pixels sets it to exactly 40. GetCroppingScale
 * and Deactivated turn the margins into fractions of the thumbnail size, and Deactivated stores
 * them in the project's ImageSize.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Valletra.Create3DPhotoViewer.Controller;
using Valletra.Create3DPhotoViewer.Models;
using Valletra.Create3DPhotoViewer.Commands;
using AnaglyphMaker;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
    public class CropImageActionViewModel : ImageActionViewModel
    {
        /// <summary>
        /// Smallest crop width and height, in thumbnail pixels, that a handle drag may leave; it is
        /// also the target size for the small-image margin in Reset(double, double).
        /// </summary>
        private const double _LimitedDimension = 40;
        /// <summary>
        /// Margin on each side after a reset; with the 60-pixel threshold in Reset(double, double),
        /// 60 − 2 × 10 leaves exactly the 40-pixel minimum.
        /// </summary>
        private const double _CropToolDefaultMargin = 10;

        /// <summary>
        /// Thickness is a struct, so its members can be assigned only on this field and not through
        /// CropRectMargin; code that edits them here must raise the property change itself.
        /// </summary>
        private Thickness _CropRectMargin;
        private Rect _EditImageBorder;

        /// <summary>
        /// Last thumbnail size seen; it is the divisor for the crop fractions and the base of
        /// EditImageShadowBorder, and it stays 0 until a size change is reported.
        /// </summary>
        private double _AnaglyphImgThumbWidth;
        private double _AnaglyphImgThumbHeight;

        /// <summary>
        /// True after a reset, so that the next thumbnail resize records the new size without
        /// rescaling the fresh default margins.
        /// </summary>
        private bool _IsToReset = true;

        public CropImageActionViewModel(string actionName, IAnaglyph anaglyph, IApplicationController ac) : base(actionName, anaglyph, ac)
        {
        }

        public override void Activated()
        {
            base.Activated();
        }

        public override void Deactivated()
        {
            base.Deactivated();

            // Stores the margins as fractions of the thumbnail size so the crop outlives this
            // action; for example, a 60-pixel left margin on a 600-pixel-wide thumbnail becomes
            // 0.1.
            _AppController.ProjectData.ImageSize = new AnaglyphImageData.CroppingScale(_CropRectMargin.Top / _AnaglyphImgThumbHeight,
                _CropRectMargin.Bottom / _AnaglyphImgThumbHeight,
                _CropRectMargin.Left / _AnaglyphImgThumbWidth,
                _CropRectMargin.Right / _AnaglyphImgThumbWidth);
        }
        /// <summary>
        /// Resets the crop for a thumbnail of the given size and shrinks the margins when the image
        /// is too small for the defaults.
        /// </summary>
        public void Reset(double croppedImgWidth, double croppedImgHeight)
        {
            base.Reset();

            // Above 60 pixels in both directions, the 10-pixel default margins still leave a crop
            // of at least 40.
            if (croppedImgHeight > 60 && croppedImgWidth > 60)
            {
                this.CropRectMargin = new Thickness(_CropToolDefaultMargin,
                     _CropToolDefaultMargin,
                     _CropToolDefaultMargin,
                     _CropToolDefaultMargin);
            }
            else
            {
                //Make sure we have a rectangle with a width and height bigger than 0
                double margin = Math.Min((croppedImgWidth - _LimitedDimension) * 0.5,
                                            (croppedImgHeight - _LimitedDimension) * 0.5);
                // Centres a crop sized to the 40-pixel minimum on the smaller side; for example,
                // 50 × 100 gives min(5, 30) = 5, which is a 40 × 90 crop.
                this.CropRectMargin = new Thickness(margin, margin, margin, margin);
            }

            // The shadow rectangle is computed from the margins and the thumbnail size, so it
            // needs its own notification after CropRectMargin changes.
            RaisePropertyChanged("EditImageShadowBorder");
            IsToReset = true;
        }
        /// <summary>
        /// Restores the 10-pixel default margins whatever the thumbnail size.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            this.CropRectMargin = new Thickness(_CropToolDefaultMargin,
                                                    _CropToolDefaultMargin,
                                                     _CropToolDefaultMargin,
                                                     _CropToolDefaultMargin);

            RaisePropertyChanged("EditImageShadowBorder");
            IsToReset = true;
        }
        /// <summary>
        /// Called both when the thumbnail itself resizes and while a crop handle is dragged;
        /// position is compared against width and height, so it is in thumbnail coordinates.
        /// </summary>
        public override void OnAnaglyphImgThumbSizeChanged(Cursor direction, bool inverseDirection, Point position, double previousWidth, double previousHeight, double width, double height)
        {
            base.OnAnaglyphImgThumbSizeChanged(direction,
                inverseDirection,
                position,
                previousWidth,
                previousHeight,
                width,
                height);

            // A nonzero previous size marks a thumbnail resize; a zero previous size falls through
            // to the handle-drag code below.
            if (Math.Abs(previousWidth) > double.Epsilon && Math.Abs(previousHeight) > double.Epsilon)
            {
                if (IsToReset == false)
                {
                    // Update cropping while resizing
                    double rateW = (width / previousWidth);
                    double rateH = (height / previousHeight);

                    // Scales each margin by the size ratio so the crop covers the same part of the
                    // picture; for example, shrinking from 600 to 300 wide turns a 20-pixel left
                    // margin into 10.
                    _CropRectMargin.Left *= rateW;
                    _CropRectMargin.Top *= rateH;
                    _CropRectMargin.Right *= rateW;
                    _CropRectMargin.Bottom *= rateH;
                }
                else
                {
                    // On the first resize after a reset, the default margins are kept as they are
                    // and only the new size is recorded.
                    IsToReset = false;
                }

                // The size must be stored before the notifications below, because
                // EditImageShadowBorder reads it.
                _AnaglyphImgThumbWidth = width;
                _AnaglyphImgThumbHeight = height;

                RaisePropertyChanged("CropRectMargin");
                RaisePropertyChanged("EditImageShadowBorder");
                EditImageBorder = new Rect(0, 0, width, height);
                return;
            }

            // inverseDirection picks which handle of the pair moves. For SizeNWSE, true moves
            // right and bottom, false moves left and top.
            // User is using one of the crop tool handles in order to resize the crop rectangle
            if (direction == Cursors.SizeNWSE)
            {
                // Reset the crop rect according to the thumb pos of the crop tool handle
                if (inverseDirection)
                {
                    // Moving the right edge: if the pointer is within 40 pixels of the left edge,
                    // the crop is set to exactly 40 wide (width 600, Left 10 and X 30 give Right
                    // 550); otherwise Right is the gap from the pointer to the thumbnail's right
                    // side, floored at 0.
                    if (position.X - _CropRectMargin.Left < _LimitedDimension)
                    {
                        _CropRectMargin.Right = width - _CropRectMargin.Left - _LimitedDimension;
                    }
                    else
                    {
                        _CropRectMargin.Right = width < position.X ? 0 : width - position.X;
                    }
                    // The bottom edge follows the same rule vertically, checked against Top.
                    if (position.Y - _CropRectMargin.Top < _LimitedDimension)
                    {
                        _CropRectMargin.Bottom = height - _CropRectMargin.Top - _LimitedDimension;
                    }
                    else
                    {
                        _CropRectMargin.Bottom = height < position.Y ? 0 : height - position.Y;
                    }
                }
                else
                {
                    // Moving the left edge mirrors this: Left stops 40 pixels before the crop's
                    // right edge, and otherwise follows the pointer, floored at 0.
                    if (width - position.X - _CropRectMargin.Right < _LimitedDimension)
                    {
                        _CropRectMargin.Left = width - _CropRectMargin.Right - _LimitedDimension;
                    }
                    else
                    {
                        _CropRectMargin.Left = position.X < 0 ? 0 : position.X;
                    }
                    if (height - position.Y - _CropRectMargin.Bottom < _LimitedDimension)
                    {
                        _CropRectMargin.Top = height - _CropRectMargin.Bottom - _LimitedDimension;
                    }
                    else
                    {
                        _CropRectMargin.Top = position.Y < 0 ? 0 : position.Y;
                    }
                }

                RaisePropertyChanged("CropRectMargin");
                RaisePropertyChanged("EditImageShadowBorder");
            }
            else if (direction == Cursors.SizeWE)
            {
                // For SizeWE, true moves the right edge and false moves the left edge, with the
                // same limits as above.
                if (inverseDirection)
                {
                    if (position.X - _CropRectMargin.Left < _LimitedDimension)
                    {
                        _CropRectMargin.Right = width - _CropRectMargin.Left - _LimitedDimension;
                    }
                    else
                    {
                        _CropRectMargin.Right = width < position.X ? 0 : width - position.X;
                    }
                }
                else
                {
                    if (width - position.X - _CropRectMargin.Right < _LimitedDimension)
                    {
                        _CropRectMargin.Left = width - _CropRectMargin.Right - _LimitedDimension;
                    }
                    else
                    {
                        _CropRectMargin.Left = position.X < 0 ? 0 : position.X;
                    }
                }

                RaisePropertyChanged("CropRectMargin");
                RaisePropertyChanged("EditImageShadowBorder");
            }
            else if (direction == Cursors.SizeNESW)
            {
                // For SizeNESW, true moves the right and top edges, and false moves the left and
                // bottom edges.
                if (inverseDirection)
                {
                    if (position.X - _CropRectMargin.Left < _LimitedDimension)
                    {
                        _CropRectMargin.Right = width - _CropRectMargin.Left - _LimitedDimension;
                    }
                    else
                    {
                        _CropRectMargin.Right = width < position.X ? 0 : width - position.X;
                    }
                    if (height - position.Y - _CropRectMargin.Bottom < _LimitedDimension)
                    {
                        _CropRectMargin.Top = height - _CropRectMargin.Bottom - _LimitedDimension;
                    }
                    else
                    {
                        _CropRectMargin.Top = position.Y < 0 ? 0 : position.Y;
                    }
                }
                else
                {
                    if (width - position.X - _CropRectMargin.Right < _LimitedDimension)
                    {
                        _CropRectMargin.Left = width - _CropRectMargin.Right - _LimitedDimension;
                    }
                    else
                    {
                        _CropRectMargin.Left = position.X < 0 ? 0 : position.X;
                    }
                    if (position.Y - _CropRectMargin.Top < _LimitedDimension)
                    {
                        _CropRectMargin.Bottom = height - _CropRectMargin.Top - _LimitedDimension;
                    }
                    else
                    {
                        _CropRectMargin.Bottom = height < position.Y ? 0 : height - position.Y;
                    }
                }

                RaisePropertyChanged("CropRectMargin");
                RaisePropertyChanged("EditImageShadowBorder");
            }
            else if (direction == Cursors.SizeNS)
            {
                // For SizeNS, true moves the top edge and false moves the bottom edge.
                if (inverseDirection)
                {
                    if (height - position.Y - _CropRectMargin.Bottom < _LimitedDimension)
                    {
                        _CropRectMargin.Top = height - _CropRectMargin.Bottom - _LimitedDimension;
                    }
                    else
                    {
                        _CropRectMargin.Top = position.Y < 0 ? 0 : position.Y;
                    }
                }
                else
                {
                    if (position.Y - _CropRectMargin.Top < _LimitedDimension)
                    {
                        _CropRectMargin.Bottom = height - _CropRectMargin.Top - _LimitedDimension;
                    }
                    else
                    {
                        _CropRectMargin.Bottom = height < position.Y ? 0 : height - position.Y;
                    }
                }

                RaisePropertyChanged("CropRectMargin");
                RaisePropertyChanged("EditImageShadowBorder");
            }
            else
            {
                // Any other cursor changes no margin and only records the thumbnail size.
                _AnaglyphImgThumbWidth = width;
                _AnaglyphImgThumbHeight = height;
            }

            // After a drag, the next thumbnail resize rescales the margins instead of being
            // treated as the first one after a reset.
            IsToReset = false;
            EditImageBorder = new Rect(0, 0, width, height);
        }
        /// <summary>
        /// Returns the same fractions that Deactivated writes, without touching the project data;
        /// with a thumbnail size of 0, the double divisions give infinity or NaN rather than
        /// throwing.
        /// </summary>
        public AnaglyphImageData.CroppingScale GetCroppingScale()
        {
            return new AnaglyphImageData.CroppingScale(_CropRectMargin.Top / _AnaglyphImgThumbHeight,
                _CropRectMargin.Bottom / _AnaglyphImgThumbHeight,
                _CropRectMargin.Left / _AnaglyphImgThumbWidth,
                _CropRectMargin.Right / _AnaglyphImgThumbWidth);
        }
        //////////////////////////////////////////////////////////////////////////
        // Bindings properties
        //////////////////////////////////////////////////////////////////////////
        public Thickness CropRectMargin
        {
            get
            {
                return _CropRectMargin;
            }
            set
            {
                // Replacing the whole Thickness notifies only CropRectMargin; callers raise
                // EditImageShadowBorder themselves.
                _CropRectMargin = value;
                RaisePropertyChanged("CropRectMargin");
            }
        }
        /// <summary>
        /// Covers the full thumbnail area, from (0, 0) to the latest width and height.
        /// </summary>
        public Rect EditImageBorder
        {
            get
            {
                return _EditImageBorder;
            }
            set
            {
                _EditImageBorder = value;
                RaisePropertyChanged("EditImageBorder");
            }
        }
        /// <summary>
        /// Crop rectangle in thumbnail coordinates; for example, a 600 × 400 thumbnail with
        /// 10-pixel margins gives (10, 10, 580, 380).
        /// </summary>
        public Rect EditImageShadowBorder
        {
            get
            {
                if (_AnaglyphImgThumbHeight > double.Epsilon && _AnaglyphImgThumbWidth > double.Epsilon)
                {
                    return new Rect(CropRectMargin.Left,
                                     CropRectMargin.Top,
                                    _AnaglyphImgThumbWidth - CropRectMargin.Left - CropRectMargin.Right,
                                    _AnaglyphImgThumbHeight - CropRectMargin.Top - CropRectMargin.Bottom);
                }

                // Until a thumbnail size is known, there is no rectangle to show.
                return Rect.Empty;
            }
        }
        public bool IsToReset
        {
            get { return _IsToReset; }
            set
            {
                _IsToReset = value;
            }
        }
    }
}
