using System;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 提交结果：Code 200 成功，500 禁止，其他需确认
    /// </summary>
    [Serializable]
    public class SubmitExamDataModel
    {
        public int Code { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// 考试是否通过
        /// </summary>
        public bool IsPass { get; set; }
    }
}
