/*
 * Describes one point during study at which questions pop up, together with the questions shown
 * there. PointType selects random, fixed-time or after-playback triggering. TriggerTime gives the
 * moment, and StopTime applies only to the fixed type. IsSaved records that this point has already
 * popped. Lists of these points travel to the viewers in PlayPdfDataModel and
 * PlayerVideoReadyDataModel.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelmeLor.Training.App.Models
{
    public class ExercisesTimeDataModel
    {
        public ExercisesTimeDataModel()
        {
            // The list starts empty rather than null, so a point with no questions still
            // serializes as an empty array.
            ExercisesQuestions = new List<ExercisesQuestion>();
        }

        /// <summary>
        /// ID
        /// </summary>
        [DataMember]
        public long Id { get; set; }

        /// <summary>
        /// 设置该答题时间点是否已经立即弹出。如果已经弹出，弹题组件会将其设为true，表示此时间点已经弹出达到自动回答即可。如果没有弹出，则不用设置
        /// </summary>
        [DataMember]
        public bool IsSaved { get; set; }

        /// <summary>
        /// 暂停弹出题目时间，只有pointtype为fix时才有意义
        /// </summary>
        [DataMember]
        public int StopTime { get; set; }

        /// <summary>
        /// 关联培训材料版本的ID
        /// </summary>
        [DataMember]
        public long TrainingMaterialsId { get; set; }

        /// <summary>
        /// 在触发该时间时将会弹出题目
        /// </summary>
        [DataMember]
        public decimal TriggerTime { get; set; }

        /// <summary>
        /// 触发时间点类型：0-random,即随机出题，1-fix,即视频必须播放到指定时间点出来，2-next，即视频播放完了才弹题目。
        /// </summary>
        [DataMember]
        public int PointType { get; set; } 

        /// <summary>
        /// 与该时间点关联的题目及答案
        /// </summary>
        public List<ExercisesQuestion> ExercisesQuestions { get; set; }

        /// <summary>
        /// 学习记录ID
        /// </summary>
        public long LearningRecordId { get; set; }

    }
}
