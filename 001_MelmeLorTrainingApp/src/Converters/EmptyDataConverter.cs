using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Converters
{
    /// <summary>
    /// Negates a bool: a view bound to IsEmpty or IsBusy shows while the value is false.
    /// </summary>
    public class EmptyDataConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }

    /// <summary>
    /// Shows the "选" badge of a course that is not required.
    /// </summary>
    public class ScanConverter : EmptyDataConverter
    {
    }

    /// <summary>
    /// Shows a text value as the label's text; null shows nothing.
    /// </summary>
    public class LabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
