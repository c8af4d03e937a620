/*
 * A Syncfusion card that, when dismissed, collapses its row in the parent Grid by animating that
 * row's height from the card's height down to zero. It also keeps the first finite width it is
 * measured with and uses it for every later measurement.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.MyTraining
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTrainingCardViewTemplate : Syncfusion.XForms.Cards.SfCardView
    {
        int childIndex;
        Grid grid;
        bool isPotrait = true;
        double width;

        public MyTrainingCardViewTemplate()
        {
            InitializeComponent();
        }

        async void OnCardViewDismissed(System.Object sender, Syncfusion.XForms.Cards.DismissedEventArgs e)
        {
            grid = this.cardView.Parent as Grid;
            // The child index is used as the row index, so each card is expected to sit in its own
            // Grid row in child order.
            childIndex = grid.Children.IndexOf(this.cardView);

            var animation = new Animation(a => grid.RowDefinitions[childIndex].Height = a, this.cardView.Height, 0);

            // The animation runs once (the repeat callback returns false) over 200 ms in 16 ms
            // frames.
            animation.Commit(this, "CardViewAnimation", 16, 200, Easing.Linear, (a, c) => Animate(), () => false);

            if (Device.RuntimePlatform == Device.UWP)
            {
                // 250 ms outlasts the 200 ms animation, so the card is hidden only after the
                // collapse ends.
                await Task.Delay(250);
                this.cardView.Opacity = 0;
            }
        }

        void Animate()
        {
            if (Device.RuntimePlatform != Device.iOS)
            {
                grid.RowDefinitions[childIndex].Height = this.cardView.Height;
            }
            else
            {
                this.cardView.HeightRequest = 0;
            }
        }

        protected override Xamarin.Forms.SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Example: a constraint of 400 stores 400, and a later 600 is still measured as 400.
            if (isPotrait)
            {
                if (widthConstraint != Double.PositiveInfinity)
                {
                    width = widthConstraint;
                    isPotrait = false;
                }
            }

            return base.OnMeasure(width, heightConstraint);
        }
    }
}
