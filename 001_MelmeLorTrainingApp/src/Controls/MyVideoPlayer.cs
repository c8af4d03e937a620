/*
 * Subclasses VideoPlayer with no added behavior, giving the app its own type.
 */
using Octane.Xamarin.Forms.VideoPlayer;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Controls
{
    public class MyVideoPlayer : VideoPlayer
    {
        public MyVideoPlayer()
        {
        }
    }
}
