namespace MelmeLor.Training.App.Common
{
    /// <summary>
    /// 平台相关服务，由各平台通过 DependencyService 提供
    /// </summary>
    public interface IShare
    {
        /// <summary>
        /// 应用版本号
        /// </summary>
        string GetVersion();

        /// <summary>
        /// 安装下载的安装包
        /// </summary>
        void Install(string filePath);

        /// <summary>
        /// 下载目录
        /// </summary>
        string GetDownloadDirectory();

        /// <summary>
        /// 隐藏软键盘
        /// </summary>
        void HideKeyboard();

        /// <summary>
        /// 退出应用
        /// </summary>
        void CloseApp();

        /// <summary>
        /// 底部导航栏或软键盘遮挡的高度
        /// </summary>
        int DecorViewHeight();
    }
}
