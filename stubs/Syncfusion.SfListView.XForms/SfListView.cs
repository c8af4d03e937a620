// Stand-in for Syncfusion.SfListView.XForms (SfListView), which cannot be had here: a layout that
// creates one view from ItemTemplate per item of ItemsSource (through Forms' BindableLayout) and
// keeps the load-more command and state that the app binds.
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode { None, DynamicHeight, Height }
    public enum SelectionMode { None, Single, Multiple, SingleDeselect }
    public enum LoadMorePosition { Top, Bottom }
    public enum LoadMoreOption { None, Manual, Auto, AutoOnScroll }

    public class SfListView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null,
            propertyChanged: (b, o, n) => BindableLayout.SetItemsSource(b, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), null,
            propertyChanged: (b, o, n) => BindableLayout.SetItemTemplate(b, (DataTemplate)n));
        /// <summary>
        /// LoadMoreCommand is only held here and nothing runs it, whereas SfListView runs it when
        /// the load-more view is reached or tapped, as LoadMoreOption sets.
        /// </summary>
        public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(SfListView), null);
        public static readonly BindableProperty LoadMoreCommandParameterProperty = BindableProperty.Create(nameof(LoadMoreCommandParameter), typeof(object), typeof(SfListView), null);
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SfListView), false);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public DataTemplate LoadMoreTemplate { get; set; }
        public ICommand LoadMoreCommand { get => (ICommand)GetValue(LoadMoreCommandProperty); set => SetValue(LoadMoreCommandProperty, value); }
        public object LoadMoreCommandParameter { get => GetValue(LoadMoreCommandParameterProperty); set => SetValue(LoadMoreCommandParameterProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public AutoFitMode AutoFitMode { get; set; }
        public SelectionMode SelectionMode { get; set; }
        public double ItemSize { get; set; }
        public LoadMorePosition LoadMorePosition { get; set; }
        public LoadMoreOption LoadMoreOption { get; set; }
    }
}
