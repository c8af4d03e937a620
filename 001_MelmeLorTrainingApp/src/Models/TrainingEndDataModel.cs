using System;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 结课培训
    /// </summary>
    [Serializable]
    public class TrainingEndDataModel : BindingBaseModel
    {
        private string _status;

        /// <summary>
        /// 培训计划ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 培训计划名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 培训计划描述
        /// </summary>
        public string Descrption { get; set; }

        /// <summary>
        /// 所属企业
        /// </summary>
        public string Enterprise { get; set; }

        /// <summary>
        /// 创建企业
        /// </summary>
        public string TrainingPlanCreaterEnterprise { get; set; }

        /// <summary>
        /// 结课时间
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// 成绩
        /// </summary>
        public string Grade { get; set; }

        /// <summary>
        /// 已完成、已通过、未通过、未完成
        /// </summary>
        public string Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        /// <summary>
        /// 是否需要证书
        /// </summary>
        public bool IsCertificateNeeded { get; set; }

        /// <summary>
        /// 是否需要培训反馈
        /// </summary>
        public bool IsNeedFeedback { get; set; }

        /// <summary>
        /// 报名记录ID
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("registerId")]
        public long RegisterId { get; set; }

        /// <summary>
        /// 证书参数
        /// </summary>
        public string CertificatePDFParamter { get; set; }

        /// <summary>
        /// Cover image shown for a finished training.
        /// </summary>
        public string CoverImage { get; set; }

        /// <summary>
        /// Kept as an opaque string and passed on as it is.
        /// </summary>
        public string EncryptionId { get; set; }

        /// <summary>
        /// 查看反馈命令
        /// </summary>
        public Command<TrainingEndDataModel> DetailCommand { get; set; }

        /// <summary>
        /// 查看证书命令
        /// </summary>
        public Command<TrainingEndDataModel> CertificateCommand { get; set; }

        /// <summary>
        /// Command for a training action on a finished item, set by the owning view model.
        /// </summary>
        public Command<TrainingEndDataModel> TrainingCommand { get; set; }
    }
}
