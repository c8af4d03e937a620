/*
 * Splits a platform culture string into the dash form .NET uses, plus its language and locale
 * parts. For example, "zh_CN" becomes PlatformString "zh-CN", LanguageCode "zh" and LocaleCode
 * "CN". For null or empty input, every property stays null.
 */
namespace MelmeLor.Training.App.Localize
{
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            if (string.IsNullOrEmpty(platformCultureString))
            {
                return;
            }

            PlatformString = platformCultureString.Replace("_", "-"); // .NET expects dash, not underscore
            var dashIndex = PlatformString.IndexOf("-", System.StringComparison.Ordinal);
            // A leading dash gives index 0, so "-CN" takes the else branch. Only the first two
            // parts are kept, so "zh-Hans-CN" yields locale "Hans".
            if (dashIndex > 0)
            {
                var parts = PlatformString.Split('-');
                LanguageCode = parts[0];
                LocaleCode = parts[1];
            }
            else
            {
                LanguageCode = PlatformString;
                LocaleCode = "";
            }
        }

        public string PlatformString { get; private set; }
        public string LanguageCode { get; private set; }
        public string LocaleCode { get; private set; }

        public override string ToString()
        {
            return PlatformString;
        }
    }
}
