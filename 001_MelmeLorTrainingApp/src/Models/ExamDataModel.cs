using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 测试集数据
    /// </summary>
    [Serializable]
    public class ExamGroupDataModel
    {
        /// <summary>
        /// 测试范围的标题
        /// </summary>
        [JsonProperty("Text")]
        public string Text { get; set; }

        /// <summary>
        /// 这个范围下的所有题目
        /// </summary>
        [JsonProperty("data")]
        public List<ExamDataModel> Data { get; set; }

        /// <summary>
        /// 用于供视图标记当前显示第几个测试集题目
        /// </summary>
        public int Index { get; set; }
    }

    /// <summary>
    /// 测试集数据
    /// </summary>
    public class ExamDataModel : BindingBaseModel
    {
        /// <summary>
        /// Backing fields for the two answer properties, so SetProperty can raise change
        /// notifications when the user picks an option.
        /// </summary>
        private string _customAnswer;
        private List<string> _customAnswers;

        public ExamDataModel()
        {
            // Start with an empty list so the multi-choice answer is never null, and the
            // background colour converter sees an empty list as "not answered".
            CustomAnswers = new List<string>();
        }

        /// <summary>
        /// 客户端生成的UUID，用于答题时标记当前题目使用
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 为选择题型的测试集时用于保存用户选择的单选答案
        /// </summary>
        public string CustomAnswer
        {
            get => _customAnswer;
            // SetProperty notifies bound views, so an answer button can recolour as soon as a
            // single-choice answer is set or cleared.
            set => SetProperty(ref _customAnswer, value);
        }

        /// <summary>
        /// 为选择题型的测试集时用于保存用户选择的多选答案
        /// </summary>
        public List<string> CustomAnswers
        {
            get => _customAnswers;
            // Only replacing the whole list raises a notification; adding to or removing from the
            // existing list leaves bound views unchanged.
            set => SetProperty(ref _customAnswers, value);
        }

        /// <summary>
        /// TQ试题唯一码
        /// </summary>
        public string QuestionId { get; set; }

        /// <summary>
        /// 测试集题干
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// 测试集类型
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 试卷唯一码，解析试题需要传递
        /// </summary>
        public string TestPaperId { get; set; }

        /// <summary>
        /// 单选、多选和填空为字符串，0为单选，1为多选，判断为布尔类型，1为对，0为错
        /// </summary>
        public string ButtonType { get; set; }

        /// <summary>
        /// 单选、多选、判断时，为各选项，填空时，为所有空的答案（包括错误答案）
        /// </summary>
        [JsonProperty("Answer")]
        public List<AnswerDataModel> Answers { get; set; }

        /// <summary>
        /// 在线视频webview的url，用于编辑icon的显示
        /// </summary>
        public string WebViewUrl { get; set; }
        /// <summary>
        /// 在线视频webview的url，用于编辑icon的显示
        /// </summary>
        public string CloneWebViewUrl { get; set; }
    }

    /// <summary>
    /// 测试集答案
    /// </summary>
    public class AnswerDataModel
    {
        /// <summary>
        /// Option identifier; the two foreign keys below tie the option to its question and test
        /// paper.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// A、B、C、D
        /// </summary>
        public string Flag { get; set; }

        /// <summary>
        /// 答案内容
        /// </summary>
        public string Answer { get; set; }

        public long TrainingQuestionId { get; set; }

        public long TestPaperId { get; set; }
    }
}
