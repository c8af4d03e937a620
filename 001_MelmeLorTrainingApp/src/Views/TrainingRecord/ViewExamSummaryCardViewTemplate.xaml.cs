/*
 * A swipe-dismissible card that, when dismissed, animates its row in the parent Grid down to zero
 * height and then adjusts its size per platform; measurement reuses the first finite width it
 * receives.
 */
using System.Threading.Tasks;
using Syncfusion.XForms.Cards;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.TrainingRecord {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewExamSummaryCardViewTemplate : SfCardView {

        int childIndex = 0;
        Grid grid;
        bool isPotrait = true;
        double width;

        public ViewExamSummaryCardViewTemplate() {
            InitializeComponent();
        }



        private async void OnCardViewDismissed(object sender, DismissedEventArgs e) {

            grid = this.cardView.Parent as Grid;
            childIndex = grid.Children.IndexOf(cardView);

            var heightAnimation = new Animation((a) => grid.RowDefinitions[childIndex].Height = a, cardView.Height, 0);

            // Runs at 16 ms per frame for 200 ms; Animate runs on finish, and returning false
            // stops any repeat.
            heightAnimation.Commit(this, "CardViewAnimation", 16, 200, Easing.Linear, (a, c) => Animate(), () => false);

            if (Xamarin.Forms.Device.RuntimePlatform == Device.UWP) {
                await Task.Delay(250);
                cardView.Opacity = 0;
            }
        }

        private void Animate() {
            // Off iOS the row height is reset to the card's height; on iOS the card's requested
            // height becomes 0.
            if (Device.RuntimePlatform != Device.iOS) {
                grid.RowDefinitions[childIndex].Height = cardView.Height;
            } else {
                cardView.HeightRequest = 0;
            }
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint) {
            // Once stored, this width is passed to the base measure even when later constraints
            // differ or are infinite.
            if (isPotrait && widthConstraint != double.PositiveInfinity) {
                width = widthConstraint;
                isPotrait = false;
            }
            return base.OnMeasure(width, heightConstraint);
        }

    }
}
