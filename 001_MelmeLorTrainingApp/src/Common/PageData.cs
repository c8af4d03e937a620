using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelmeLor.Training.App.Common
{
    /// <summary>
    /// Generice class that can contain pageable data
    /// </summary>
    /// <typeparam name="T">object type of data</typeparam>
    public class PageData<T> where T : class
    {
        /// <summary>
        /// the data, can be a list of objects, or text, or anything
        /// </summary>
        [JsonProperty("data")] public List<T> Data { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        [JsonProperty("total")] public long Total { get; set; }

        /// <summary>
        /// 获取或设置附带的数据集合
        /// </summary>
        [JsonProperty("_cdata")] public object CustomData { get; set; }
    }
}
