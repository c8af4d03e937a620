/*
 * Collapses this card's row in its parent Grid when the card is dismissed, and pins measurement to
 * the first finite width the card receives.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Cards;

namespace MelmeLor.Training.App.Views.MyTraining
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExamSummaryCardViewTemplate : SfCardView
    {
        int childIndex;
        Grid grid;

        double width;
        private bool isPotrait = true;
        public ExamSummaryCardViewTemplate()
        {
            InitializeComponent();
        }

        async void OnCardViewDismissed(object sender, DismissedEventArgs e)
        {
            grid = this.cardView.Parent as Grid;

            // The card's position among the grid's children is used as its row index, so children
            // must be ordered to match their rows.
            childIndex = grid.Children.IndexOf(this.cardView);

            Animation animation = new Animation(a => grid.RowDefinitions[childIndex].Height = a, this.cardView.Height, 0);
            // Shrinks the row from the card's height to zero in 16 ms steps over 200 ms, then
            // calls Animate once.
            animation.Commit(this, "CardViewAnimation", 16, 200, Easing.Linear, (a, c) => this.Animate(), () => false);
            if (Device.RuntimePlatform == Device.UWP)
            {
                // The 250 ms wait outlasts the 200 ms animation, so the card is hidden only after
                // the collapse ends.
                await Task.Delay(250);
                this.cardView.Opacity = 0;
            }
        }
        void Animate()
        {
            if (Device.RuntimePlatform != Device.iOS)
                grid.RowDefinitions[childIndex].Height = this.cardView.Height;
            else
                this.cardView.HeightRequest = 0;
        }
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Until a finite width arrives, width stays 0 and the base is measured with 0; after
            // that, every later call reuses the stored width.
            if (isPotrait && widthConstraint != Double.PositiveInfinity)
            {
                width = widthConstraint;
                isPotrait = false;
            }
            return base.OnMeasure(width, heightConstraint);
        }
    }
}
