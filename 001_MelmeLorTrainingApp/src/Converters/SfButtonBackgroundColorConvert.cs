/*
 * Picks one of two button background colors from a bound value: "#0080ff" when the value is null
 * or empty, "#FFCA6D" otherwise. A List<string> counts as empty when it has no items, and any
 * other value is judged by its ToString text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Converters
{
    public class SfButtonBackgroundColorConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Color.FromHex("#0080ff");
            }

            // This is an exact type comparison, so a subclass of List<string> does not match here
            // and takes the ToString branch.
            if (typeof(List<string>) == value.GetType())
            {
                return ((List<string>)value).Any() ? Color.FromHex("#FFCA6D") : Color.FromHex("#0080ff");
            }
            else
            {
                return string.IsNullOrEmpty(value.ToString()) ? Color.FromHex("#0080ff") : Color.FromHex("#FFCA6D");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
