/*
 * Shows date-range text in an editable entry next to an icon button, inside a border. Pressing the
 * button opens a calendar popup, and the range picked there is written back into DateRange,
 * StartDate and EndDate. All four bindable properties bind two-way by default, so a page bound to
 * them receives each popup selection. The inner entry reads DateRange and TextColor through
 * bindings whose source is this control, so any change to either property shows up at once.
 */
using MelmeLor.Training.App.Common;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Border;
using System;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Controls
{
    public class DatePickerEntry : SfBorder
    {
        /// <summary>
        /// DateRange is only the display text, and the calendar supplies it. Text typed into the
        /// entry can flow back here without StartDate or EndDate changing.
        /// </summary>
        public static readonly BindableProperty DateRangeProperty = BindableProperty.Create(nameof(DateRange), typeof(string), typeof(DatePickerEntry), string.Empty, BindingMode.TwoWay);

        public static readonly BindableProperty StartDateProperty = BindableProperty.Create(nameof(StartDate), typeof(DateTime), typeof(DatePickerEntry), null, BindingMode.TwoWay);

        public static readonly BindableProperty EndDateProperty = BindableProperty.Create(nameof(EndDate), typeof(DateTime), typeof(DatePickerEntry), null, BindingMode.TwoWay);
        
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(DatePickerEntry), Color.Black, BindingMode.TwoWay);

        public string DateRange
        {
            get { return (string)GetValue(DateRangeProperty); }
            set { SetValue(DateRangeProperty, value); }
        }

        public DateTime StartDate
        {
            get { return (DateTime)GetValue(StartDateProperty); }
            set { SetValue(StartDateProperty, value); }
        }

        public DateTime EndDate
        {
            get { return (DateTime)GetValue(EndDateProperty); }
            set { SetValue(EndDateProperty, value); }
        }
        
        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public DatePickerEntry()
        {
            // The star-width column gives the entry all remaining space, and the auto-width column
            // keeps the button at its own size on the right.
            var grid = new Grid()
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                Margin = 0,
                Padding = 0,
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition(){Width = GridLength.Star},
                    new ColumnDefinition(){Width = GridLength.Auto }
                }
            };

            var entry = new NoBorderEntry()
            {
                Margin = new Thickness(10, 0, 0, 0),
            };
            // The binding source is this control itself, not its BindingContext, so the entry
            // follows the control's own properties.
            entry.SetBinding(Entry.TextProperty, new Binding(nameof(DateRange), source: this));
            entry.SetBinding(Entry.TextColorProperty, new Binding(nameof(TextColor), source: this));
            grid.Children.Add(entry);
            Grid.SetColumn(entry, 0);

            var button = new SfButton()
            {
                Style = DynamicResourceHelper.GetStyle("IconButtonStyle"),
                Text = "\ue602",
                CornerRadius = new Thickness(0, 5, 5, 0),
                TextColor = DynamicResourceHelper.GetColor("Primary")
            };
            button.Clicked += Button_Clicked;
            grid.Children.Add(button);
            Grid.SetColumn(button, 1);

            Content = grid;
        }

        /// <summary>
        /// A new popup is built on every click, and its selection handler is attached before the
        /// push, so no selection is missed.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            var popup = new CalendarView();
            popup.OnSelected -= Cv_OnSelected;
            popup.OnSelected += Cv_OnSelected;
            await PopupNavigation.Instance.PushAsync(popup);
        }

        /// <summary>
        /// The text is set first and then each date, so every property change is raised separately.
        /// </summary>
        private void Cv_OnSelected(string text, Syncfusion.SfCalendar.XForms.SelectionRange value)
        {
            DateRange = text;
            StartDate = value.StartDate;
            EndDate = value.EndDate;
        }
    }
}
