using System;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 培训记录
    /// </summary>
    [Serializable]
    public class TrainingRecordDataModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 是否有测试记录
        /// </summary>
        public bool HasExamRecord { get; set; }

        /// <summary>
        /// 培训材料ID
        /// </summary>
        public long TrainingMaterialsId { get; set; }

        /// <summary>
        /// 培训材料的名称
        /// </summary>
        public string TrainingMaterialsName { get; set; }

        /// <summary>
        /// 培训计划ID
        /// </summary>
        public long TrainingPlanId { get; set; }

        /// <summary>
        /// 状态的字符串显示
        /// </summary>
        public string StatusText { get; set; }

        /// <summary>
        /// 培训内容Id
        /// </summary>
        public string Media { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 是否有测试题
        /// </summary>
        public bool HasExamQuestions { get; set; }

        /// <summary>
        /// File and FilePath hold the material's file reference for viewing.
        /// </summary>
        public string File { get; set; }

        public string FilePath { get; set; }

        /// <summary>
        /// 报名记录ID
        /// </summary>
        public long RegisterId { get; set; }

        /// <summary>
        /// Whether this record has been submitted; used together with SubmitCommand.
        /// </summary>
        public bool IsSubmit { get; set; }

        /// <summary>
        /// Owner of the record.
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 出题总数
        /// </summary>
        public int QuizCount { get; set; }

        /// <summary>
        /// 查看数量
        /// </summary>
        public string ViewCount { get; set; }

        /// <summary>
        /// 查看完成数量
        /// </summary>
        public string ViewCompletedCount { get; set; }

        /// <summary>
        /// 测试数量
        /// </summary>
        public string TestCount { get; set; }

        /// <summary>
        /// 提交数量
        /// </summary>
        public string SubmitCount { get; set; }

        /// <summary>
        /// 是否必修
        /// </summary>
        public bool Required { get; set; }

        /// <summary>
        /// 类型,1在线视频,2本地视频,3文档,4测试
        /// </summary>
        public int? Model { get; set; }

        /// <summary>
        /// 类型,1在线视频,2本地视频,3文档,4测试
        /// </summary>
        public string ModelText { get; set; }

        /// <summary>
        /// 出题数量
        /// </summary>
        public TrainingPlanBindTrainingMaterialDataModel TrainingPlanBindTrainingMaterial { get; set; }

        /// <summary>
        /// 查看资料命令
        /// </summary>
        public Command<TrainingRecordDataModel> ViewCommand { get; set; }

        /// <summary>
        /// 点击培训命令
        /// </summary>
        public Command<TrainingRecordDataModel> LearningCommand { get; set; }

        /// <summary>
        /// 点击查看培训命令
        /// </summary>
        public Command<TrainingRecordDataModel> ViewLearningCommand { get; set; }

        /// <summary>
        /// 点击考试命令
        /// </summary>
        public Command<TrainingRecordDataModel> ExamCommand { get; set; }

        /// <summary>
        /// Submit command, set by the owning view model; it stays null until assigned.
        /// </summary>
        public Command<TrainingRecordDataModel> SubmitCommand { get; set; }
    }
}
