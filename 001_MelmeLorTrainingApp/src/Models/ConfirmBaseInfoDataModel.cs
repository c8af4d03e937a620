/*
 * A plain serializable record of a training's base-information confirmation: whether it was
 * confirmed, the training topic, and the trainee's personal and employment details.
 */
using System;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 培训基本信息确认
    /// </summary>
    [Serializable]
    public class ConfirmBaseInfoDataModel
    {
        /// <summary>
        /// 是否已确认基本信息
        /// </summary>
        public bool IsConfirmBaseInfo { get; set; }

        /// <summary>
        /// 培训主题
        /// </summary>
        public string Name { get; set; }

        public string UserName { get; set; }

        public string Account { get; set; }

        public string Idcard { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public string EnterpriseName { get; set; }

        public string DepartmentName { get; set; }

        public string JobTitle { get; set; }

        public string Job { get; set; }

        /// <summary>
        /// The onboarding date is kept as text, so no date format is checked here.
        /// </summary>
        public string OnBoardDate { get; set; }
    }
}
