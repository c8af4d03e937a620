using System;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// App 版本自动更新数据模型
    /// </summary>
    public partial class AppAutoUpdateDataModel
    {
        /// <summary>
        /// 版本名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 下载链接
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 版本更新描述
        /// </summary>
        public string Desc { get; set; }
    }
}
