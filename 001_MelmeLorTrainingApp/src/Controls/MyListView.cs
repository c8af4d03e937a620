/*
 * Shows a bindable collection as a vertical, scrollable stack of views. Each time ItemsSource is
 * assigned, the change callback clears the stack, rebuilds it from ItemTemplate and then raises
 * OnCycleCompleted. The list follows reassignment of the property, not later changes inside the
 * same collection.
 */
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Controls
{
    public class MyListView : ScrollView
    {
        private StackLayout stackLayout;
        public delegate void CycleHandler();

        public MyListView()
        {
            stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };

            this.Content = stackLayout;
        }

        public static readonly BindableProperty ItemsSourceProperty =
        BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(CollectionStackLayout), default(IEnumerable), propertyChanged: OnItemsSourceChanged);
        public static readonly BindableProperty ItemTemplateProperty =
        BindableProperty.Create(
            nameof(ItemTemplate), typeof(DataTemplate), typeof(CollectionStackLayout), null);

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>
        /// Drops every existing child view, then creates one view per item in enumeration order.
        /// </summary>
        private static void OnItemsSourceChanged(BindableObject bindable,
        object oldVal, object newVal)
        {
            IEnumerable newObservable = newVal as IEnumerable;

            var collectionLayout = (MyListView)bindable;
            // Content is the stack layout set in the constructor, so this cast holds as long as
            // Content is not replaced.
            var stackLayout = (StackLayout)collectionLayout.Content;
            stackLayout.Children.Clear();

            // A null source leaves the list empty and skips OnCycleCompleted, while an empty
            // collection still raises it.
            if (newObservable == null) return;

            foreach (var item in newObservable)
            {
                stackLayout.Children.Add(collectionLayout.CreateChildView(item));
            }

            collectionLayout.OnCycleCompleted?.Invoke();
        }

        /// <summary>
        /// A value set on the template is applied to the content it creates, so each view starts
        /// with its item as binding context. ItemTemplate has to be set before a non-empty
        /// ItemsSource arrives.
        /// </summary>
        private View CreateChildView(object item)
        {
            ItemTemplate.SetValue(BindingContextProperty, item);
            return (View)ItemTemplate.CreateContent();
        }

        /// <summary>
        /// Raised after each full rebuild, once all child views exist.
        /// </summary>
        public event CycleHandler OnCycleCompleted;
    }
}
