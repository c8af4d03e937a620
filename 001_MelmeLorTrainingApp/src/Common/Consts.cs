/*
 * Static mutable flags shared across the app; both start false and nothing in this class changes
 * them.
 */
using Xamarin.Forms;

namespace MelmeLor.Training.App.Common
{
    public class Consts
    {
        /// <summary>
        /// 是否已经检查更新
        /// </summary>
        public static bool IsCheckUpdate = false;

        /// <summary>
        /// 是否已经检查授权码
        /// </summary>
        public static bool IsAuthorization = false;
    }
}
