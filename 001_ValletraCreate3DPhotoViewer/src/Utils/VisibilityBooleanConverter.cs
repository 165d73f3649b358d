/*
 * Converts between WPF Visibility and bool in bindings, in either direction and with optional
 * inversion.
 */
namespace Valletra.Create3DPhotoViewer.Utils
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using JetBrains.Annotations;

    public class VisibilityBooleanConverter : IValueConverter
    {
        [UsedImplicitly]
        public bool InvertConversion { get; set; }
        [UsedImplicitly]
        public bool HiddenNotCollapse { get; set; }
        /// <summary>
        /// Each direction XORs its result with InvertLogic, while InvertConversion swaps which
        /// conversion Convert and ConvertBack run.
        /// </summary>
        public bool InvertLogic { get; set; }

        private object VisibilityToBool(object value)
        {
            if (!(value is Visibility))
            {
                return DependencyProperty.UnsetValue;
            }
            // Only Visible maps to true, so Hidden and Collapsed both give false; input that is
            // not a Visibility yields UnsetValue.
            return (((Visibility)value) == Visibility.Visible) ^ InvertLogic;
        }

        private object BoolToVisibility(object value)
        {
            if (!(value is bool))
            {
                return DependencyProperty.UnsetValue;
            }

            // A false result becomes Collapsed by default, or Hidden when HiddenNotCollapse is
            // set; for example, true with InvertLogic set gives Collapsed.
            if (HiddenNotCollapse == false)
            {
                return ((bool)value) ^ InvertLogic ? Visibility.Visible : Visibility.Collapsed;
            }
            return ((bool)value) ^ InvertLogic ? Visibility.Visible : Visibility.Hidden;
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return InvertConversion ? BoolToVisibility(value) : VisibilityToBool(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return InvertConversion ? VisibilityToBool(value) : BoolToVisibility(value);
        }

        #endregion
    }
}
