/*
 * Converts between an opacity and a bool for WPF bindings. Convert goes from opacity to bool
 * unless InvertConversion swaps the directions, and InvertLogic flips the bool side. Input of the
 * wrong type yields DependencyProperty.UnsetValue.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Valletra.Create3DPhotoViewer.Utils
{
    public class OpacityBooleanConverter : IValueConverter
    {
        public bool InvertConversion { get; set; }

        public bool HiddenNotCollapse { get; set; }

        public bool InvertLogic { get; set; }


        private object OpacityToBool(object value)
        {
            if (!(value is double))
                return DependencyProperty.UnsetValue;
            // The comparison binds before the XOR: only an opacity within double.Epsilon of 1.0
            // counts as true. So 1.0 gives true and 0.5 gives false, and InvertLogic reverses
            // both.
            if (Math.Abs((double)value - 1.0) < double.Epsilon ^ InvertLogic)
                return true;
            return false;
        }


        private object BoolToOpacity(object value)
        {
            if (!(value is bool))
                return DependencyProperty.UnsetValue;

            return ((bool)value ^ InvertLogic) ? 1.0 : 0.0;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!InvertConversion)
                return OpacityToBool(value);
            else
                return BoolToOpacity(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!InvertConversion)
                return BoolToOpacity(value);
            else
                return OpacityToBool(value);
        }
    }
}
