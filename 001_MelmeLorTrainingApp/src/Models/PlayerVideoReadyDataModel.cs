/*
 * Carries the resume position, learning record, source URL, repeat count and question points to
 * the player. The JSON names are camelCase except ExercisesTimes. The nested time and question
 * models have no JSON attributes, so they serialize under their C# property names. PrevPlayTime is
 * a decimal here, unlike the int in PlayPdfDataModel.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// H5播放视频之前，先将需要的数据传入
    /// </summary>
    public class PlayerVideoReadyDataModel
    {
        public PlayerVideoReadyDataModel()
        {
            // The list starts empty, so the player receives an array rather than null unless a
            // caller replaces it.
            ExercisesTimes = new List<ExercisesTimeDataModel>();
        }

        /// <summary>
        /// 上次播放时间，断点续播用
        /// </summary>
        [JsonProperty("prevPlayTime")]
        public decimal PrevPlayTime { get; set; }

        /// <summary>
        /// 学习记录ID
        /// </summary>
        [JsonProperty("learningRecordId")]
        public long LearningRecordId { get; set; }

        /// <summary>
        /// 视频url
        /// </summary>
        [JsonProperty("src")]
        public string Src { get; set; }

        /// <summary>
        /// 再次学习次数
        /// </summary>
        [JsonProperty("beginToEndCount")]
        public int BeginToEndCount { get; set; }

        /// <summary>
        /// 出题时间点及其题目数据
        /// </summary>
        [JsonProperty("ExercisesTimes")]
        public List<ExercisesTimeDataModel> ExercisesTimes { get; set; }
    }
}
