/*
 * Renders a bindable collection as stacked child views: assigning ItemsSource clears the children,
 * builds one view per item from ItemTemplate, then raises OnCycleCompleted. Only reassigning the
 * property triggers a rebuild; changes inside the same collection are not tracked here.
 */
using System.Collections;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Controls
{
    public class CollectionStackLayout : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            propertyName: "ItemsSource",
            returnType: typeof(IEnumerable),
            declaringType: typeof(CollectionStackLayout),
            defaultValue: default(IEnumerable),
            propertyChanged: OnItemsSourceChanged);

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            propertyName: "ItemTemplate",
            returnType: typeof(DataTemplate),
            declaringType: typeof(CollectionStackLayout),
            defaultValue: default(DataTemplate));

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public delegate void CycleHandler();

        public event CycleHandler OnCycleCompleted;

        public CollectionStackLayout() : base()
        {
            Orientation = StackOrientation.Vertical;
        }

        /// <summary>
        /// A null source leaves the layout empty and raises no event, while an empty non-null
        /// source still raises OnCycleCompleted with no children. ItemTemplate must already be set
        /// before a non-empty source arrives, since CreateChildView uses it directly.
        /// </summary>
        private static void OnItemsSourceChanged(BindableObject bindable, object oldVal, object newVal)
        {
            IEnumerable newValue = newVal as IEnumerable;
            CollectionStackLayout stackLayout = (CollectionStackLayout)bindable;
            stackLayout.Children.Clear();

            if (newValue != null)
            {
                foreach (var item in newValue)
                {
                    stackLayout.Children.Add(stackLayout.CreateChildView(item));
                }

                if (stackLayout.OnCycleCompleted != null)
                {
                    stackLayout.OnCycleCompleted();
                }
            }
        }

        View CreateChildView(object item)
        {
            // The one shared template is given each item as its binding context just before
            // content is created, so every new view is bound to the current item.
            ItemTemplate.SetValue(BindingContextProperty, item);
            return (View)ItemTemplate.CreateContent();
        }
    }
}
