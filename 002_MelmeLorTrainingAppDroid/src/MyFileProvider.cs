using Android.App;
using AndroidX.Core.Content;

namespace MelmeLor.Training.App.Droid
{
    /// <summary>
    /// Shares the app's own files with other apps through the file provider declared in the
    /// manifest (paths in Resources/xml/provider_paths.xml).
    /// </summary>
    public static class MyFileProvider
    {
        public const string Authority = "com.belrerel.training.fileprovider";

        public static Android.Net.Uri GetUriForFile(Java.IO.File file)
        {
            return FileProvider.GetUriForFile(Application.Context, Authority, file);
        }
    }
}
