namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 培训计划关联培训材料
    /// </summary>
    public class TrainingPlanBindTrainingMaterialDataModel
    {
        /// <summary>
        /// 随机出题数
        /// </summary>
        public int? QuizTime { get; set; }
    }
}
