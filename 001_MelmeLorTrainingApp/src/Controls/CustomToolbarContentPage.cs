/*
 * Base page carrying appearance settings for a toolbar menu, with defaults given in the
 * constructor; the properties are virtual so derived pages can override them.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class CustomToolbarContentPage : ContentPage, IAddToolbarItem
    {
        public virtual Color CellBackgroundColor { get; set; }

        public virtual Color CellTextColor { get; set; }

        public virtual Color MenuBackgroundColor { get; set; }

        public virtual float RowHeight { get; set; }

        public virtual Color ShadowColor { get; set; }

        public virtual float ShadowOpacity { get; set; }

        public virtual float ShadowRadius { get; set; }

        public virtual float ShadowOffsetDimension { get; set; }

        public virtual float TableWidth { get; set; }

        /// <summary>
        /// Defaults: white cells and menu, black text, rows of 56, a black shadow at 0.3 opacity
        /// with radius and offset of 5, and a table width of 150.
        /// </summary>
        public CustomToolbarContentPage() : base()
        {
            CellBackgroundColor = Color.White;
            CellTextColor = Color.Black;
            MenuBackgroundColor = Color.White;
            RowHeight = 56;
            ShadowColor = Color.Black;
            ShadowOpacity = .3f;
            ShadowRadius = 5;
            ShadowOffsetDimension = 5;
            TableWidth = 150;
        }
    }
}
