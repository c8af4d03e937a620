using System;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 我的培训数据模型
    /// </summary>
    [Serializable]
    public class MyTrainingDataModel
    {
        /// <summary>
        /// 培训计划ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 培训计划名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 培训计划描述
        /// </summary>
        public string Descrption { get; set; }

        /// <summary>
        /// 是否需要反馈
        /// </summary>
        public bool IsNeedFeedback { get; set; }

        /// <summary>
        /// 报名时间
        /// </summary>
        public string RegisterDate { get; set; }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        public string TrainingPlanBegin { get; set; }

        /// <summary>
        /// 计划结束时间
        /// </summary>
        public string TrainingPlanEnd { get; set; }

        /// <summary>
        /// 是否已完成
        /// </summary>
        public bool IsPass { get; set; }

        /// <summary>
        /// 已报名、培训中、培训通过、培训不通过
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// 是否已反馈
        /// </summary>
        public bool IsFeedback { get; set; }

        /// <summary>
        /// 报名记录ID
        /// </summary>
        public long RegisterId { get; set; }

        /// <summary>
        /// Cover image for the list item; it has no converter or default, so an empty value shows
        /// no image.
        /// </summary>
        public string CoverImage { get; set; }

        /// <summary>
        /// 培训命令
        /// </summary>
        public Command<MyTrainingDataModel> TrainingCommand { get; set; }

        /// <summary>
        /// 查看命令
        /// </summary>
        public Command<MyTrainingDataModel> ViewTrainingCommand { get; set; }
    }
}
