using System;
using Valletra.Create3DPhotoViewer.Models;
using System.Globalization;
using System.Windows.Data;
using Valletra.Create3DPhotoViewer.Properties;

namespace Valletra.Create3DPhotoViewer.Utils
{
    /// <summary>
    /// When this converter is used to convert ButtomMask for YES buttom,
    /// the convert result depends on the ButtomMask.
    /// When it is used to convert ButtomMask for NO buttom,
    /// the convert result is always cancel.
    /// </summary>
    public class ButtonMaskStringConverter : IValueConverter
    {
        /// <summary>
        /// True for the instance bound to the Yes/OK button, false for the No/Cancel one.
        /// </summary>
        public bool YesButton
        {
            get;
            set;
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string result = string.Empty;
            // The second button reads Cancel for the OK masks and No for YES_NO; other masks give
            // an empty string. This is an unboxing cast, so a value that is not a ButtonMask
            // throws.
            switch ((ButtonMask)value)
            {
            case ButtonMask.OK_CANCEL:
            case ButtonMask.OK_BTN:
                result = YesButton ? Resources.WarningWnd_OK : Resources.App_Cancel; 
                break;

            case ButtonMask.YES_NO:
                result = YesButton ? Resources.WarningWnd_Yes : Resources.WarningWnd_No;
                break;
            }
            return result;
        }

        /// <summary>
        /// Throws, so bindings using this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
