// Stand-in for Syncfusion.SfPullToRefresh.XForms (SfPullToRefresh), which cannot be had here: it
// shows its PullableContent; a pull (Pull()) raises Refreshing and runs RefreshCommand.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.SfPullToRefresh.XForms
{
    public enum TransitionType { Push, SlideOnTop }

    public class PullingEventArgs : EventArgs
    {
        public double Progress { get; set; }
    }

    public class SfPullToRefresh : ContentView
    {
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(SfPullToRefresh), false, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(SfPullToRefresh), null);
        public static readonly BindableProperty PullableContentProperty = BindableProperty.Create(nameof(PullableContent), typeof(View), typeof(SfPullToRefresh), null,
            propertyChanged: (b, o, n) => ((SfPullToRefresh)b).Content = (View)n);

        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        public View PullableContent { get => (View)GetValue(PullableContentProperty); set => SetValue(PullableContentProperty, value); }
        public double RefreshContentHeight { get; set; }
        public double RefreshContentThreshold { get; set; }
        public double PullingThreshold { get; set; }
        public double RefreshContentWidth { get; set; }
        public TransitionType TransitionMode { get; set; }
        public DataTemplate PullingViewTemplate { get; set; }
        public DataTemplate RefreshingViewTemplate { get; set; }

        public event EventHandler<PullingEventArgs> Pulling;
        public event EventHandler Refreshing;

        /// <summary>
        /// Pull reports a full pull and refreshes at once but leaves IsRefreshing as it was,
        /// whereas SfPullToRefresh sets IsRefreshing to true when a refresh starts and shows it
        /// until it is set back to false.
        /// </summary>
        public void Pull()
        {
            Pulling?.Invoke(this, new PullingEventArgs { Progress = 100 });
            Refreshing?.Invoke(this, EventArgs.Empty);
            if (RefreshCommand?.CanExecute(null) == true) RefreshCommand.Execute(null);
        }
    }
}
