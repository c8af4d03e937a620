using System.Collections.Generic;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 播放pdf所需要的数据
    /// </summary>
    [System.Serializable]
    public class PlayPdfDataModel
    {
        /// <summary>
        /// Start with an empty list so a document with no quiz points still iterates safely.
        /// </summary>
        public PlayPdfDataModel()
        {
            ExercisesTimes = new List<ExercisesTimeDataModel>();
        }

        /// <summary>
        /// 培训记录ID
        /// </summary>
        public long TrainingRecordId { get; set; }

        /// <summary>
        /// 培训计划ID
        /// </summary>
        public long PlanId { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 上次播放进度
        /// </summary>
        public int PrevPlayTime { get; set; }

        /// <summary>
        /// pdf当前第几页
        /// </summary>
        public int PdfPageIndex { get; set; }

        /// <summary>
        /// 学习记录ID，-1为未开始计算时间的状态，大于0为记录的ID
        /// </summary>
        public long LearningRecordId { get; set; }

        /// <summary>
        /// 再次学习次数
        /// </summary>
        public int BeginToEndCount { get; set; }

        /// <summary>
        /// 阅读时间
        /// </summary>
        public int ReadDuration { get; set; }

        /// <summary>
        /// 出题时间点及其题目数据
        /// </summary>
        public List<ExercisesTimeDataModel> ExercisesTimes { get; set; }
    }
}
