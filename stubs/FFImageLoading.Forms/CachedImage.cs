// Stand-in for FFImageLoading.Forms (CachedImage), which cannot be had here: an image view that
// holds its source; nothing is downloaded or drawn.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage), null);

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public bool DownsampleToViewSize { get; set; }
        public Aspect Aspect { get; set; }
    }
}
