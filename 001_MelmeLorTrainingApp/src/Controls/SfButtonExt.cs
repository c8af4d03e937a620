/*
 * Adds two integer bindable properties, GroupIndex and ItemIndex, to the library button so each
 * instance can carry a group and a position for bindings and callers to read; nothing in this
 * class reads them itself.
 */
using Xamarin.Forms;


namespace MelmeLor.Training.App.Controls
{
    public class SfButtonExt : Syncfusion.XForms.Buttons.SfButton
    {
        /// <summary>
        /// Registered one-way, so a bound source sets the index but changes made on the button are
        /// not pushed back.
        /// </summary>
        public static readonly BindableProperty GroupIndexProperty = BindableProperty.Create("GroupIndex", typeof(int),
        typeof(SfButtonExt), null, BindingMode.OneWay, null);
        public int GroupIndex
        {
            get
            {
                return (int)GetValue(GroupIndexProperty);
            }
            set
            {
                SetValue(GroupIndexProperty, value);
            }
        }

        public static readonly BindableProperty ItemIndexProperty = BindableProperty.Create("ItemIndex", typeof(int),
           typeof(SfButtonExt), null, BindingMode.OneWay, null);
        public int ItemIndex
        {
            get
            {
                return (int)GetValue(ItemIndexProperty);
            }
            set
            {
                SetValue(ItemIndexProperty, value);
            }
        }
    }
}
