/*
 * Static helpers for displaying server content: they shorten text to a display width, complete
 * relative image paths, wrap HTML for a WebView and remove a page from Shell navigation.
 */
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.Views;
using Rg.Plugins.Popup.Services;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Common
{
    /// <summary>
    /// 实用工具类
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// 截取字符串
        /// </summary>
        /// <param name="input"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string SubString(string input, int length)
        {
            var output = HtmlTag.Clear(input);
            var count = 0;
            var j = 0;
            // Width counts characters in the range U+4E00 to U+9FA5 as 2 and all others as 1, and
            // j counts the characters that fit. With length 5, "ab中文c" reaches 4 after 中 and 6
            // after 文, so the result is "ab中...". Text whose whole width fits is returned without
            // the ellipsis.
            for (var k = 0; k < output.Length; k++)
            {
                if (Regex.IsMatch(output.Substring(k, 1), "[\\u4e00-\\u9fa5]+"))
                {
                    count += 2;
                }
                else
                {
                    count += 1;
                }
                if (count <= length)
                {
                    j += 1;
                }
                if (count > length)
                {
                    return output.Substring(0, j) + "...";
                }
            }
            return output;
        }

        /// <summary>
        /// 用服务器域名补齐<img/>标签<src>属性
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public static string PadHostToSrc(string html)
        {
            return Regex.Replace(html, @"(<img[\s\S]+?)src=([""'])(?!(https?://))([^""']+)", "$1src=$2" + WebApiClient.BaseSiteUrl + "$4", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 获取 WebView 数据
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string GetWebViewData(string content)
        {
            // The doubled braces are string.Format escapes for the CSS, so only {0} is replaced by
            // content.
            return string.Format("<html><head lang='zh-CN'><meta charset='UTF-8'><title></title><style>body{{padding:0px;font-size:16px;font-style:normal;font-weight:normal;font-variant:normal;color:#666666;text-decoration:none;line-height:1.5;margin:0px;}}.fullimg{{width:100%;-moz-border-radius:5px;border-radius:5px;}}img{{max-width:100%;}}table{{width: 100% !important}}</style></head><body>{0}</body></html>", content);
        }

        /// <summary>
        /// 移除导航栈中指定类型的页面
        /// <para>如: Utils.RemovePage(typeof(HomePage));</para>
        /// </summary>
        /// <param name="type"></param>
        public static void RemovePage(Type type)
        {
            // Removes only the first page whose runtime type is exactly the given type, so
            // subclasses don't match, and null entries are skipped. The break ends the loop right
            // after the removal shifts the stack.
            for (int i = 0; i < Shell.Current.Navigation.NavigationStack.Count; i++)
            {
                var page = Shell.Current.Navigation.NavigationStack[i];
                if (page != null)
                {
                    if (page.GetType() == type)
                    {
                        Shell.Current.Navigation.RemovePage(page);
                        break;
                    }
                }
            }
        }
    }
}
