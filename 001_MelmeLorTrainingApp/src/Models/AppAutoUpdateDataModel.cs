using System;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// APP热更新相关Model
    /// </summary>
    public partial class AppAutoUpdateDataModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 更新内容
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 适用平台
        /// </summary>
        public string Platform { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 上传时间
        /// </summary>
        public DateTime UploadDate { get; set; }
    }
}
