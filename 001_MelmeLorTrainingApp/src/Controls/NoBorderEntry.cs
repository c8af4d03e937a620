/*
 * Entry with a 12-point font and zero margin that runs a bindable FocusedCommand whenever it gains
 * focus.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Controls
{
    public class NoBorderEntry : Entry
    {
        public NoBorderEntry()
        {
            FontSize = 12;
            Margin = new Thickness(0);
            // Removing before adding keeps at most one subscription of this handler.
            Focused -= NoBorderEntry_Focused;
            Focused += NoBorderEntry_Focused;
        }

        private void NoBorderEntry_Focused(object sender, FocusEventArgs e)
        {
            // With no command bound, focusing does nothing.
            if(FocusedCommand != null)
            {
                // The entry itself is the command parameter.
                FocusedCommand.Execute(this);
            }
        }

        public static readonly BindableProperty FocusedCommandProperty =
          BindableProperty.Create(nameof(FocusedCommand), typeof(ICommand), typeof(NoBorderEntry), default(ICommand));

        public ICommand FocusedCommand
        {
            get => (ICommand)GetValue(FocusedCommandProperty);
            set => SetValue(FocusedCommandProperty, value);
        }
    }
}
