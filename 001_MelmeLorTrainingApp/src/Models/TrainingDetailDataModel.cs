using System;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 培训详情
    /// </summary>
    [Serializable]
    public class TrainingDetailDataModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string TrainingMaterial { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 通过分数
        /// </summary>
        public string PassScore { get; set; }

        /// <summary>
        /// 出题数
        /// </summary>
        public int? QuizCount { get; set; }

        /// <summary>
        /// 最高分
        /// </summary>
        public string HighestScore { get; set; }

        /// <summary>
        /// 考试时间
        /// </summary>
        public string ExamingDate { get; set; }

        /// <summary>
        /// 是否需要培训菜单内容（查看/再次学习）
        /// </summary>
        public bool HasMedia { get; set; }

        /// <summary>
        /// 是否需要培训菜单测试（开始考试）
        /// </summary>
        public bool HasQuestion { get; set; }

        /// <summary>
        /// 是否必须通过此培训
        /// </summary>
        public bool Required { get; set; }
    }
}
