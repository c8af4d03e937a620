// Stand-in for Syncfusion.SfProgressBar.XForms, which cannot be had here: progress bars that hold
// their progress and settings; nothing is drawn.
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    public class SfLinearProgressBar : View
    {
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(SfLinearProgressBar), 0d);

        public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }
        public double Minimum { get; set; }
    }

    public class SfCircularProgressBar : View
    {
        public int SegmentCount { get; set; }
        public double IndicatorInnerRadius { get; set; }
        public double IndicatorOuterRadius { get; set; }
        public double TrackInnerRadius { get; set; }
        public double TrackOuterRadius { get; set; }
        public bool ShowProgressValue { get; set; }
        public double GapWidth { get; set; }
        public double IndeterminateAnimationDuration { get; set; }
        public bool IsIndeterminate { get; set; }
        public Color ProgressColor { get; set; }
        public Color TrackColor { get; set; }
        public double Progress { get; set; }

        /// <summary>
        /// The progress is set at once here, ignoring animationDuration and easing, which
        /// Syncfusion uses to animate the change.
        /// </summary>
        public void SetProgress(double progress, double animationDuration, Easing easing) => Progress = progress;
    }
}
