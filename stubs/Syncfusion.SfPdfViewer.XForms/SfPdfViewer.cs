// Stand-in for Syncfusion.SfPdfViewer.XForms (SfPdfViewer), which cannot be had here: it takes the
// PDF stream it is given, reads its page count with PdfPig (served), raises DocumentLoaded and
// keeps the page it is on; nothing is drawn.
using System;
using System.IO;
using UglyToad.PdfPig;
using Xamarin.Forms;

namespace Syncfusion.SfPdfViewer.XForms
{
    public enum PageViewMode { Continuous, PageByPage }

    public class AnnotationSettings
    {
        public bool IsLocked { get; set; }
    }

    public class SfPdfViewer : View
    {
        public static readonly BindableProperty InputFileStreamProperty = BindableProperty.Create(nameof(InputFileStream), typeof(Stream), typeof(SfPdfViewer), null,
            propertyChanged: (b, o, n) => ((SfPdfViewer)b).Load((Stream)n));

        public Stream InputFileStream { get => (Stream)GetValue(InputFileStreamProperty); set => SetValue(InputFileStreamProperty, value); }
        public AnnotationSettings AnnotationSettings { get; } = new AnnotationSettings();
        public int PageCount { get; private set; }
        public int PageNumber { get; private set; }
        public bool PreserveSignaturePadOrientation { get; set; }
        public bool IsTextSearchEnabled { get; set; }
        public bool AllowHyperlinkNavigation { get; set; }
        public bool BookmarkPaneVisible { get; set; }
        public bool BookmarkNavigationEnabled { get; set; }
        public bool EnableDocumentLinkAnnotation { get; set; }
        public bool IsPageFlipEnabled { get; set; }
        public bool IsToolbarVisible { get; set; }
        public bool EnableScrollHead { get; set; }
        public bool ShowPageNumber { get; set; }
        public bool EnableDoubleTapZooming { get; set; }
        public PageViewMode PageViewMode { get; set; }
        public float ZoomPercentage { get; set; }

        public event EventHandler DocumentLoaded;

        /// <summary>
        /// Load reads the stream and raises DocumentLoaded inside the InputFileStream setter, so a
        /// stream PdfPig cannot open throws from that setter, whereas SfPdfViewer raises
        /// DocumentLoadFailed.
        /// </summary>
        void Load(Stream stream)
        {
            if (stream == null) return;
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            using (var document = PdfDocument.Open(memory.ToArray()))
            {
                PageCount = document.NumberOfPages;
            }
            PageNumber = PageCount > 0 ? 1 : 0;
            DocumentLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void GoToPage(int pageNumber)
        {
            if (pageNumber >= 1 && pageNumber <= PageCount) PageNumber = pageNumber;
        }

        public void Unload()
        {
            PageCount = 0;
            PageNumber = 0;
        }
    }
}
