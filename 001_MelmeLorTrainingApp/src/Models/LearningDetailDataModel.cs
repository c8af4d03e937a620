using System;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 再次学习详情数据
    /// </summary>
    [Serializable]
    public class LearningDetailDataModel
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public string Begin { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string End { get; set; }

        /// <summary>
        /// 用时
        /// </summary>
        public string BeginToEnd { get; set; }
    }
}
