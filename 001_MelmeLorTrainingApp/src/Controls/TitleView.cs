/*
 * Builds a custom title bar as a 50-unit-high blue Grid with three columns. The title label spans
 * all three columns, while the leading and trailing views sit in the two auto-width outer columns.
 */
using Xamarin.Forms;

namespace MelmeLor.Training.App.Controls
{
    /// <summary>
    /// The page's own title bar: leading view, title and trailing view in one row.
    /// </summary>
    public class TitleView : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(TitleView), null);

        readonly Grid grid;
        View leadingView;
        View trailingView;

        public TitleView()
        {
            var title = new Label { FontSize = 18, TextColor = Color.White, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            // Using this control as the binding source lets Title be set or bound like any
            // bindable property, independent of the control's BindingContext.
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            grid = new Grid
            {
                HeightRequest = 50,
                BackgroundColor = Color.FromHex("#3BABFF"),
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition(), new ColumnDefinition { Width = GridLength.Auto } },
            };
            // Spanning all three columns keeps the title centered across the whole bar whatever
            // the widths of the side views. The side views are added after it, so they draw above
            // it.
            Grid.SetColumnSpan(title, 3);
            grid.Children.Add(title);
            Content = grid;
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// The side views are plain properties, not bindable ones, so they are assigned directly,
        /// for example as XAML property elements.
        /// </summary>
        public View LeadingView
        {
            get => leadingView;
            set => grid.Children.Add(leadingView = value, 0, 0);
        }

        public View TrailingView
        {
            get => trailingView;
            set => grid.Children.Add(trailingView = value, 2, 0);
        }
    }
}
