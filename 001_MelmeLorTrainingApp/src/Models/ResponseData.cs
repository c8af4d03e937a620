using System;
using Newtonsoft.Json;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// Api响应的数据
    /// </summary>
    [Serializable]
    public class ResponseData<T> where T : class
    {
        /// <summary>
        /// 请求错误时的错误消息
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// 是否有错误
        /// </summary>
        [JsonProperty("is_error")]
        public bool IsError { get; set; }

        /// <summary>
        /// 错误状态码
        /// </summary>
        [JsonProperty("status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 是否被强制下线
        /// </summary>
        [JsonProperty("forced_offline")]
        public bool ForcedOffline { get; set; }

        /// <summary>
        /// Api返回的数据
        /// </summary>
        [JsonProperty("data")]
        public T Data { get; set; }
    }
}
