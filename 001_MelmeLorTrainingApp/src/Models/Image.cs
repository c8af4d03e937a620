/*
 * Wraps an ImageSource behind a private property, and AsImageSource is the only way to read it.
 */
using Xamarin.Forms;

namespace MelmeLor.Training.App.Models
{
    public class Image
    {
        private ImageSource ImageSource { get; set; }

        public Image(ImageSource source)
        {
            this.ImageSource = source;
        }

        public ImageSource AsImageSource()
        {
            return this.ImageSource;
        }
    }
}
