/*
 * A WPF binding converter that maps a ButtonMask value to a Visibility, so a button can be shown
 * or hidden according to which buttons a dialog's mask asks for.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Valletra.Create3DPhotoViewer.Models;

namespace Valletra.Create3DPhotoViewer.Utils
{
    public class ButtonMaskVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Set per converter instance and read only for OK_BTN: true keeps the button visible,
        /// false collapses it.
        /// </summary>
        public Boolean YesButton
        {
            get;
            set;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visibility = Visibility.Visible;
            // The cast throws if the bound value is not a ButtonMask, for example null. OK_CANCEL,
            // YES_NO and any other value all give Visible.
            switch ((Valletra.Create3DPhotoViewer.Models.ButtonMask)value)
            {                 
                case ButtonMask.OK_BTN:
                    visibility = YesButton ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case ButtonMask.OK_CANCEL:
                    visibility = Visibility.Visible;
                    break;
                case ButtonMask.YES_NO:
                    visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }

            return visibility;
        }

        /// <summary>
        /// Bindings using this converter must be one-way, since converting back always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
