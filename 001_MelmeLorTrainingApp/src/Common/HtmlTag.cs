/*
 * Turns an HTML fragment into plain text through an ordered chain of regex replacements. Script
 * blocks and tags are removed, whitespace after line breaks collapses, and comment markers go. A
 * few named and numeric entities are then decoded, and the result is HTML-encoded again and
 * trimmed.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;

namespace MelmeLor.Training.App.Common
{
    public class HtmlTag
    {
        public static string Clear(string htmlstring)
        {
            // Without RegexOptions.Singleline the dot does not match newlines, so only script
            // blocks written on a single line are removed.
            htmlstring = Regex.Replace(htmlstring, @"<script[^>]*?>.*?</script>", "",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            htmlstring = Regex.Replace(htmlstring, @"<(.[^>]*)>", "",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            // A line break followed by any whitespace is removed together with it; for example
            // "a\r\n  b" becomes "ab".
            htmlstring = Regex.Replace(htmlstring, @"([\r\n])[\s]+", "",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            htmlstring = Regex.Replace(htmlstring, @"-->", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            htmlstring = Regex.Replace(htmlstring, @"<!--.*", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            htmlstring = Regex.Replace(htmlstring, @"&(quot|#34);", "\"", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            htmlstring = Regex.Replace(htmlstring, @"&(amp|#38);", "&", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            htmlstring = Regex.Replace(htmlstring, @"&(lt|#60);", "<", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            htmlstring = Regex.Replace(htmlstring, @"&(gt|#62);", ">", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // Each non-breaking space entity becomes three ordinary spaces.
            htmlstring = Regex.Replace(htmlstring, @"&(nbsp|#160);", "   ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            htmlstring = Regex.Replace(htmlstring, @"&(iexcl|#161);", "¡", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            htmlstring = Regex.Replace(htmlstring, @"&(cent|#162);", "¢", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            htmlstring = Regex.Replace(htmlstring, @"&(pound|#163);", "£", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            htmlstring = Regex.Replace(htmlstring, @"&(copy|#169);", "©", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // Numeric entities not decoded above are dropped.
            htmlstring = Regex.Replace(htmlstring, @"&#(\d+);", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            htmlstring = htmlstring.Replace("<", "");
            htmlstring = htmlstring.Replace(">", "");
            htmlstring = htmlstring.Replace("\r\n", "");
            // Because the decoded text is encoded again, the & restored above reappears as &amp;
            // in the returned string, and a restored quote becomes &quot;.
            htmlstring = HttpUtility.HtmlEncode(htmlstring).Trim();

            return htmlstring;
        }
    }
}
