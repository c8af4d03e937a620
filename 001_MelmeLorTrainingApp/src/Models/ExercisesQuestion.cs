/*
 * Holds one question that pops up during study. ExercisesTimeId ties it to the trigger time that
 * shows it, and ExercisesQuestionAnswers holds its answer options, each marked correct or not and
 * ordered by OrderNo.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelmeLor.Training.App.Models
{
    public class ExercisesQuestion
    {
        public ExercisesQuestion()
        {
            // The list starts empty, so code can add answers to a new question without a null
            // check. Deserialized data may replace the list.
            ExercisesQuestionAnswers = new List<ExercisesQuestionAnswer>();
        }

        /// <summary>
        /// ID
        /// </summary>
        [DataMember]
        public long Id { get; set; }

        /// <summary>
        /// 题干类型：1,单选；2，多选；3，判断；4，填空；
        /// </summary>
        [DataMember]
        public int Type { get; set; }

        /// <summary>
        /// 弹题组件用于显示的题干数据
        /// </summary>
        [DataMember]
        public string Body { get; set; }

        /// <summary>
        /// 与该习题关联的考题时间ID
        /// </summary>
        [DataMember]
        public long ExercisesTimeId { get; set; }

        /// <summary>
        /// 与该习题关联的答案
        /// </summary>
        [DataMember]
        public List<ExercisesQuestionAnswer> ExercisesQuestionAnswers { get; set; }

    }
}
