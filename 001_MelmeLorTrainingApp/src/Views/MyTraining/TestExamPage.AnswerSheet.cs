/*
 * Builds the item template for the answer sheet list. Each item is a four-row grid: a header label
 * bound to the item's Text, a wrapping row of answers driven by an AnswerSheetBehavior that shares
 * the page's viewModel, a spacer row, and a thin styled border.
 */
using MelmeLor.Training.App.Behaviors;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Views.MyTraining
{
    public partial class TestExamPage : ContentPage
    {
        #region Answer sheet
        /// <summary>
        /// Each read of this property creates a new DataTemplate, which calls CreateAnswerSheetItem
        /// once for every item it builds.
        /// </summary>
        private DataTemplate AnswerSheetTemplate => new DataTemplate(CreateAnswerSheetItem);

        private object CreateAnswerSheetItem()
        {
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Row 2 stays empty as a 5-unit gap, so the 1-unit border in row 3 sits below the
            // answers.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var header = new Label
            {
                FontSize = 14,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(8)
            };
            header.SetBinding(Label.TextProperty, "Text");
            grid.Children.Add(header);

            var answers = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.Wrap,
                JustifyContent = FlexJustify.Start,
                AlignItems = FlexAlignItems.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(answers, 1);
            // The path "." sets the layout's context to the whole list item rather than to one of
            // its properties.
            answers.SetBinding(BindingContextProperty, ".");
            answers.Behaviors.Add(new AnswerSheetBehavior { ViewModel = viewModel });
            grid.Children.Add(answers);

            var splitBorder = new BoxView();
            Grid.SetRow(splitBorder, 3);
            splitBorder.Style = FindStyle("SplitBorder");
            grid.Children.Add(splitBorder);

            return grid;
        }

        private Style FindStyle(string key)
        {
            object value;
            // Page resources win. A key that is found but does not hold a Style returns null
            // without checking the application.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            // The border then gets no style.
            return null;
        }
        #endregion
    }
}
