/*
 * Sets up a Syncfusion pull-to-refresh whose pulling and refreshing views are one circular,
 * segmented progress bar inside a rounded white border. While the user pulls, the bar is
 * determinate and shows the pull progress. Once refreshing starts, it switches to indeterminate
 * and changes color every 750 ms for as long as IsRefreshing stays true. Nothing in this class
 * sets IsRefreshing back to false.
 */
using System;
using System.Threading.Tasks;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Border;
using Syncfusion.SfPullToRefresh.XForms;

namespace MelmeLor.Training.App.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class PullToRefresh : Syncfusion.SfPullToRefresh.XForms.SfPullToRefresh
    {
        readonly SfCircularProgressBar progressbar;

        public PullToRefresh()
        {
            this.RefreshContentHeight = 50;
            this.RefreshContentThreshold = 30;
            this.PullingThreshold = 150;
            this.RefreshContentWidth = 50;
            this.TransitionMode = TransitionType.Push;

            progressbar = new SfCircularProgressBar
            {
                SegmentCount = 10,
                IndicatorInnerRadius = 0.5,
                IndicatorOuterRadius = 0.7,
                ShowProgressValue = true,
                GapWidth = 0.5,
                WidthRequest = 70,
                HeightRequest = 55,
                IndeterminateAnimationDuration = 750
            };

            SfBorder border = new SfBorder()
            {
                BorderColor = Color.LightGray,
                BackgroundColor = Color.White,
                CornerRadius = 35,
                Content = progressbar,
                BorderWidth=0.2,
            };

            // The template returns the same border each time, so both templates show the single
            // progressbar field, and updates through that field reach whichever view is on screen.
            var data = new DataTemplate(() =>
            {
                return new ViewCell { View = border };
            });

            this.PullingViewTemplate = data;
            this.RefreshingViewTemplate = data;

            this.Pulling -= PullToRefresh_Pulling;
            this.Pulling += PullToRefresh_Pulling;

            this.Refreshing -= PullToRefresh_Refreshing;
            this.Refreshing += PullToRefresh_Refreshing;
        }

        /// <summary>
        /// async void because it is an event handler. IsRefreshing is set before the loop starts,
        /// so the loop's condition is true on its first check.
        /// </summary>
        private async void PullToRefresh_Refreshing(object sender, EventArgs e)
        {
            this.IsRefreshing = true;
            await AnimateRefresh();
        }

        private void PullToRefresh_Pulling(object sender, PullingEventArgs e)
        {
            progressbar.TrackInnerRadius = 0.8;
            progressbar.TrackOuterRadius = 0.1;

            //Set progressbar as determinate
            progressbar.IsIndeterminate = false;
            progressbar.ProgressColor = Color.FromRgb(0, 124, 238);
            progressbar.TrackColor = Color.White;
            // The progress is made positive and rounded to a whole number. For example, 42.6
            // becomes 43.
            int convertValue = Convert.ToInt32(Math.Abs(e.Progress));
            double value = convertValue;
            progressbar.Progress = value;
            progressbar.SetProgress(value, 1, Easing.CubicInOut);
        }

        private async Task AnimateRefresh()
        {
            // Clears the pull progress left from the determinate phase before the spinning
            // animation starts.
            progressbar.Progress = 0;
            progressbar.IsIndeterminate = true;

            // The condition is checked only after four 750 ms waits. A cycle therefore lasts 3000
            // ms, and at least one full cycle runs even if refreshing ends at once.
            do
            {
                await Task.Delay(750);
                progressbar.ProgressColor = Color.Red;
                await Task.Delay(750);
                progressbar.ProgressColor = Color.Green;
                await Task.Delay(750);
                progressbar.ProgressColor = Color.Orange;
                await Task.Delay(750);
            }
            while (this.IsRefreshing);

        }
    }
}
