// Part of the training server's replacement (stubs/LmsServer): the files it serves, made from its
// data: PDFs (written with PdfPig), the MP4 header that gives a video its length, images, and the
// HTML of notices, exam questions and the packaged web course.
using System.Net;
using System.Text;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Writer;

namespace LmsServer;

public static class Content
{
    /// <summary>A PDF with one page per entry of pages, each a list of lines.</summary>
    public static byte[] Pdf(IEnumerable<IEnumerable<string>> pages)
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        foreach (var lines in pages)
        {
            var page = builder.AddPage(PageSize.A4);
            var y = 800;
            foreach (var line in lines)
            {
                // The standard font holds Latin text only; other characters are written as '?'.
                var text = new string(line.Select(c => c >= ' ' && c < 127 ? c : '?').ToArray());
                page.AddText(text, 12, new PdfPoint(50, y), font);
                y -= 20;
            }
        }
        return builder.Build();
    }

    /// <summary>An MP4 holding its movie header: the length a player reads before it plays.</summary>
    public static byte[] Mp4(int seconds)
    {
        static byte[] Box(string type, params byte[][] content)
        {
            var body = content.SelectMany(c => c).ToArray();
            return BigEndian(8 + body.Length).Concat(Encoding.ASCII.GetBytes(type)).Concat(body).ToArray();
        }
        static byte[] BigEndian(int value) => BitConverter.GetBytes(IPAddress.HostToNetworkOrder(value));

        var mvhd = Box("mvhd", new byte[12], BigEndian(1000), BigEndian(seconds * 1000), new byte[80]);
        return Box("ftyp", Encoding.ASCII.GetBytes("isom"), new byte[4]).Concat(Box("moov", mvhd)).ToArray();
    }

    /// <summary>A blank 1x1 PNG: the art that is not there.</summary>
    public static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

    public static string Html(string title, string body) =>
        $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(title)}</title></head><body>{body}</body></html>";
}
