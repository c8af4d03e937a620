/*
 * Turns a training status string into the color a view shows for it. A null value gives
 * Transparent, and any text not listed below gives Red. ConvertBack hands the value back
 * unchanged.
 */
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace MelmeLor.Training.App.Converters
{
    public class StatusColorConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return Color.Transparent;
            }

            // The match is exact and case-sensitive, so status text with extra spaces or different
            // wording falls to the default.
            switch (value.ToString())
            {
                case "培训中":
                    return Color.FromHex("FFB32F");
                case "待培训":
                    return Color.FromHex("FC6D69");
                case "培训通过":
                    return Color.Green;
                case "培训不通过":
                    return Color.Red;
                case "培训未完成":
                    // This gives the same color as the 待培训 case, because the hex digits differ
                    // only in letter case.
                    return Color.FromHex("fc6d69");
                default:
                    return Color.Red;
            }
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
