/*
 * Reads current application resources by key and casts them to Color or Style.
 */
using Xamarin.Forms;

namespace MelmeLor.Training.App.Common
{
    public class DynamicResourceHelper
    {
        public static Color GetColor(string key)
        {
            object color;
            Application.Current.Resources.TryGetValue(key, out color);
            // A missing key leaves color null, and unboxing null to the Color struct throws.
            return (Color)color;
        }

        public static Style GetStyle(string key)
        {
            object style;

            Application.Current.Resources.TryGetValue(key, out style);
            // Here a missing key simply returns null.
            return (Style)style;
        }
    }
}
