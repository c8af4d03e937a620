using System;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 系统公告
    /// </summary>
    [Serializable]
    public class SystemNoticeDataModel
    {
        public long Id { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// 摘要
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 发布时间
        /// </summary>
        public string PublishDate { get; set; }

        /// <summary>
        /// 详情页地址
        /// </summary>
        public string Url { get; set; }
    }
}
