namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 题型：1单选 2多选 3判断
    /// </summary>
    public enum ExamType
    {
        SingleChoice = 1,
        Multiple = 2,
        JudgmentalChoice = 3,
    }
}
