using System;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 培训记录测试记录
    /// </summary>
    [Serializable]
    public class TrainingRecordTestCaseDataModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string Begin { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string End { get; set; }

        /// <summary>
        /// 得分
        /// </summary>
        public string Score { get; set; }

        /// <summary>
        /// 答题时间
        /// </summary>
        public string BeginToEnd { get; set; }

        /// <summary>
        /// 总分
        /// </summary>
        public string TotalScore { get; set; }

        /// <summary>
        /// 通过分数
        /// </summary>
        public string PassScore { get; set; }
    }
}
