/*
 * Holds the shared state of one anaglyph project: the left and right bitmaps, a Changed flag, a
 * reset flag, the saved output name and the crop fractions. The constructor is private, so all
 * code shares the one instance that SingleInstance creates on first read. The image setters and
 * SwapLeftRightImage set Changed to true, and nothing in this class clears it, so whoever reads
 * the flag must reset it. ImageSize receives the crop margins as fractions of the thumbnail size
 * from the crop view model, and Reset clears it.
 */
using System.Windows.Media.Imaging;

namespace Valletra.Create3DPhotoViewer.Models
{
    public class AnaglyphImageData
    {
        /// <summary>
        /// Each field is a margin given as a fraction of the thumbnail height (Top, Bottom) or
        /// width (Left, Right); for example, a 10-pixel top margin on a 400-pixel-high thumbnail
        /// becomes 0.025.
        /// </summary>
        public class CroppingScale    //The size after cropping is actually the intersection part of the two images
        {
            public double Top;
            public double Bottom;
            public double Left;
            public double Right;
            public CroppingScale(double t, double b, double l, double r)
            {
                Top = t; Bottom = b; Left = l; Right = r;
            }
        }

        private AnaglyphImageData() { }
        private const int _ThumbnailWidth = 600;
        private const int _ThumbnailHeight = 400;

        private static AnaglyphImageData _SingleInstance;

        private BitmapSource _LeftImageSource;
        private BitmapSource _RightImageSource;

        private bool _ToReset = true;

        /// <summary>
        /// Clears ToReset and drops the stored crop, so ImageSize stays null until a crop view
        /// model writes it again.
        /// </summary>
        public void Reset()
        {
            ToReset = false;
            ImageSize = null;
        }
        /// <summary>
        /// Swaps the references through a temporary, and sets Changed even when both sides are null
        /// or the same bitmap.
        /// </summary>
        public void SwapLeftRightImage()
        {
            BitmapSource p = _LeftImageSource;
            _LeftImageSource = _RightImageSource;
            _RightImageSource = p;
            Changed = true;
        }
        public static AnaglyphImageData SingleInstance
        {
            get
            {
                if (_SingleInstance == null)
                {
                    _SingleInstance = new AnaglyphImageData();
                }

                return _SingleInstance;
            }
        }
        public BitmapSource LeftImageSource
        {
            get
            {
                return _LeftImageSource;
            }
            set
            {
                // A null value or the same reference is ignored, so Changed becomes true only on a
                // real replacement, and a stored image cannot be cleared through this setter.
                if ((_LeftImageSource != value) && (value != null))
                {
                    _LeftImageSource = value;
                    Changed = true;
                }
            }
        }
        public BitmapSource RightImageSource
        {
            get
            {
                return _RightImageSource;
            }
            set
            {
                if ((_RightImageSource != value) && (value != null))
                {
                    _RightImageSource = value;
                    Changed = true;
                }
            }
        }
        public string SavedAnaglyphImageName
        {
            get;
            set;
        }
        public bool Changed
        {
            get;
            set;
        }
        public bool ToReset
        {
            get { return _ToReset; }
            set
            {
                _ToReset = value;
            }
        }
        public CroppingScale ImageSize
        {
            get;
            set;
        }
    }
}
