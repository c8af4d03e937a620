// Stand-in for Syncfusion.Cards.XForms (SfCardView), which cannot be had here: a bordered card
// holding its content and the swipe settings; the card is never swiped away here.
using System;
using Syncfusion.XForms.Border;
using Xamarin.Forms;

namespace Syncfusion.XForms.Cards
{
    public class DismissedEventArgs : EventArgs { }

    public class SfCardView : SfBorder
    {
        public static readonly BindableProperty FadeOutOnSwipingProperty = BindableProperty.Create(nameof(FadeOutOnSwiping), typeof(bool), typeof(SfCardView), false);
        public static readonly BindableProperty SwipeToDismissProperty = BindableProperty.Create(nameof(SwipeToDismiss), typeof(bool), typeof(SfCardView), false);
        public static readonly BindableProperty IndicatorThicknessProperty = BindableProperty.Create(nameof(IndicatorThickness), typeof(double), typeof(SfCardView), 0d);
        public static readonly BindableProperty IndicatorColorProperty = BindableProperty.Create(nameof(IndicatorColor), typeof(Color), typeof(SfCardView), Color.Default);

        public bool FadeOutOnSwiping { get => (bool)GetValue(FadeOutOnSwipingProperty); set => SetValue(FadeOutOnSwipingProperty, value); }
        public bool SwipeToDismiss { get => (bool)GetValue(SwipeToDismissProperty); set => SetValue(SwipeToDismissProperty, value); }
        public double IndicatorThickness { get => (double)GetValue(IndicatorThicknessProperty); set => SetValue(IndicatorThicknessProperty, value); }
        public Color IndicatorColor { get => (Color)GetValue(IndicatorColorProperty); set => SetValue(IndicatorColorProperty, value); }

#pragma warning disable CS0067
        /// <summary>
        /// Dismissed is never raised here, since nothing can swipe the card, whereas Syncfusion
        /// raises it when a card with SwipeToDismiss is swiped away.
        /// </summary>
        public event EventHandler<DismissedEventArgs> Dismissed;
#pragma warning restore CS0067
    }
}
