using Newtonsoft.Json;
using System;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 生成测试返回数据
    /// </summary>
    [Serializable]
    public class GeneratorExamDataModel
    {
        /// <summary>
        /// 状态码
        /// </summary>
        [JsonProperty("code")]
        public int Code { get; set; }

        /// <summary>
        /// 反馈信息
        /// </summary>
        [JsonProperty("msg")]
        public string Message { get; set; }

        /// <summary>
        /// 重定向地址
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// 数据对象
        /// </summary>
        [JsonProperty("data")]
        public GeneratorExamItemDataModel ItemData { get; set; }
    }

    /// <summary>
    /// 生成测试返回数据
    /// </summary>
    [Serializable]
    public class GeneratorExamItemDataModel
    {
        /// <summary>
        /// 培训记录Id
        /// </summary>
        public long TrainingRecordId { get; set; }

        /// <summary>
        /// 测试记录Id
        /// </summary>
        public long ExamRecordId { get; set; }
    }
}
