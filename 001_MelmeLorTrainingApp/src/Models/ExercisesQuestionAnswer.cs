using System.Runtime.Serialization;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// One option of a pop-up question; IsCorrect marks the right choices and OrderNo sets the
    /// display order.
    /// </summary>
    public class ExercisesQuestionAnswer
    {
        /// <summary>
        /// ID
        /// </summary>
        [DataMember]
        public long Id { get; set; }

        /// <summary>
        /// 题目序号，如A，B，C，D，
        /// </summary>
        [DataMember]
        public string Flag { get; set; }

        /// <summary>
        /// 答案
        /// </summary>
        [DataMember]
        public string Answer { get; set; }

        /// <summary>
        /// 是否正确答案
        /// </summary>
        [DataMember]
        public bool IsCorrect { get; set; }

        /// <summary>
        /// 顺序索引
        /// </summary>
        [DataMember]
        public int OrderNo { get; set; }

        /// <summary>
        /// 关联习题的ID
        /// </summary>
        [DataMember]
        public long ExercisesQuestionId { get; set; }

    }
}
