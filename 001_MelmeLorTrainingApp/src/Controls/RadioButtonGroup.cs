/*
 * Shows a wrapping row of radio buttons, one per item of ItemsSource, and keeps SelectedValue in
 * step with whichever button is checked. Setting ItemsSource rebuilds every child through
 * ItemTemplate. By default that template binds each button's Value and Content to the item members
 * named by ValuePath and TextPath. A checked button or a tap writes its Value into SelectedValue,
 * and setting SelectedValue from outside checks the button whose value text matches it.
 * SelectedValue binds two-way by default, so the choice flows back to the bound source.
 */
using System;
using System.Collections;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Controls
{
    public class RadioButtonGroup : FlexLayout
    {
        public RadioButtonGroup()
        {
            // Items wrap onto new lines and pack toward the start on both axes instead of
            // stretching across the layout.
            Wrap = FlexWrap.Wrap;
            AlignItems = FlexAlignItems.Start;
            JustifyContent = FlexJustify.Start;
            AlignContent = FlexAlignContent.Start;


            // The default template reads ValuePath and TextPath each time a button is created, so
            // both must be set before ItemsSource; changing them later leaves existing buttons
            // bound to the old paths.
            ItemTemplate = new DataTemplate(() =>
            {
                var radio = new RadioButton();
                radio.SetBinding(RadioButton.ValueProperty, new Binding(ValuePath));
                radio.SetBinding(RadioButton.ContentProperty, new Binding(TextPath));
                return radio;
            });


        }

        #region Property

        public Thickness ChildMargin
        {
            set { SetValue(ChildMarginProperty, value); }
            get { return (Thickness)GetValue(ChildMarginProperty); }
        }
        public string TextPath
        {
            set { SetValue(TextPathProperty, value); }
            get { return (string)GetValue(TextPathProperty); }
        }
        public string ValuePath
        {
            set { SetValue(ValuePathProperty, value); }
            get { return (string)GetValue(ValuePathProperty); }
        }
        /// <summary>
        /// Copied into each button only when ItemsSource is set; a later change does not reach
        /// buttons already created.
        /// </summary>
        public string GroupName
        {
            set { SetValue(GroupNameProperty, value); }
            get { return (string)GetValue(GroupNameProperty); }
        }
        public object SelectedValue
        {
            set { SetValue(SelectedValueProperty, value); }
            get { return GetValue(SelectedValueProperty); }
        }

        public IEnumerable ItemsSource
        {
            set { SetValue(ItemsSourceProperty, value); }
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
        }
        public DataTemplate ItemTemplate
        {
            set { SetValue(ItemTemplateProperty, value); }
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
        }
        #endregion


        #region Delegate and Event
        public delegate void CheckedHandler(object sender, CheckedChangedEventArgs e);

        /// <summary>
        /// Raised only when a button becomes checked, not when one is unchecked, with that button
        /// as sender.
        /// </summary>
        public event CheckedHandler OnCheckedChanged;

        private static void OnSelectedValuePropertyChanged(BindableObject bindable, object oldVal, object newVal)
        {
            // Values are matched by their ToString text, so 1 and "1" select the same button. A
            // null value leaves every button unchecked and raises no event. Checking the button
            // raises OnCheckedChanged once, through Radio_CheckedChanged.
            var layout = (RadioButtonGroup)bindable;

            foreach (View view in layout.Children)
            {
                var child = view as RadioButton;
                if (child != null)
                {
                    child.IsChecked = false;
                    if (newVal != null && child.Value != null && child.Value.ToString() == newVal.ToString())
                    {
                        child.IsChecked = true;
                        return;
                    }
                }
            }
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldVal, object newVal)
        {
            var items = newVal as IEnumerable;

            var layout = (RadioButtonGroup)bindable;
            // Every rebuild drops the old buttons, so selection state survives only in
            // SelectedValue, which is reapplied to the new buttons below.
            layout.Children.Clear();


            if (items != null)
            {
                foreach (var value in items)
                {
                    // Items whose template yields anything other than a RadioButton get no child
                    // at all.
                    var radio = layout.CreateChildView(value) as RadioButton;

                    if (radio != null)
                    {
                        radio.GroupName = layout.GroupName;
                        radio.CheckedChanged += Radio_CheckedChanged;
                        // IsEnabled and Margin are bound to the layout rather than copied, so the
                        // buttons follow later changes of the group's IsEnabled and ChildMargin.
                        radio.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled", source: layout));
                        radio.SetBinding(View.MarginProperty, new Binding("ChildMargin", source: layout));

                        // Restores the current selection on the rebuilt buttons; with a null
                        // SelectedValue every new button stays unchecked.
                        if (layout.SelectedValue != null && radio.Value != null)
                        {
                            radio.IsChecked = layout.SelectedValue.ToString() == radio.Value.ToString();
                        }

                        // Tapping writes the button's Value straight into SelectedValue, which
                        // then checks the matching button through OnSelectedValuePropertyChanged.
                        radio.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                            Command = new Command<RadioButton>((c) =>
                            {
                                layout.SelectedValue = c.Value;
                            }),
                            CommandParameter = radio
                        });

                        layout.Children.Add(radio);
                    }
                }
            }
        }

        /// <summary>
        /// One static handler is shared by all buttons; unchecking events (e.Value false) are
        /// ignored, and the group is found through the button's Parent, so a button not directly
        /// inside a RadioButtonGroup only changes its own state.
        /// </summary>
        private static void Radio_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (sender is RadioButton radio && e.Value)
            {
                if (radio.Parent is RadioButtonGroup group)
                {
                    group.SelectedValue = radio.Value;
                    group.OnCheckedChanged?.Invoke(sender, e);
                }
            }
        }

        #endregion

        #region Members

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(RadioButtonGroup),
                propertyChanged: OnItemsSourceChanged, defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ItemTemplateProperty =
           BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(RadioButtonGroup),
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty SelectedValueProperty =
          BindableProperty.Create("SelectedValue", typeof(object), typeof(RadioButtonGroup),
              propertyChanged: OnSelectedValuePropertyChanged, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty GroupNameProperty =
          BindableProperty.Create("GroupName", typeof(string), typeof(RadioButtonGroup),
               defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty TextPathProperty =
          BindableProperty.Create("TextPath", typeof(string), typeof(RadioButtonGroup),
              defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ValuePathProperty =
          BindableProperty.Create("ValuePath", typeof(string), typeof(RadioButtonGroup),
             defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ChildMarginProperty =
         BindableProperty.Create("ChildMargin", typeof(Thickness), typeof(RadioButtonGroup),
             defaultBindingMode: BindingMode.OneWay);

        #endregion
        #region Methods
        /// <summary>
        /// Setting BindingContext on the template makes the item the binding context of the view it
        /// creates, so the template's bindings resolve against that item; the cast throws if the
        /// template content is not a View.
        /// </summary>
        private View CreateChildView(object item)
        {
            ItemTemplate.SetValue(BindableObject.BindingContextProperty, item);
            return (View)ItemTemplate.CreateContent();
        }
        #endregion
    }
}
