using System;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 登录用户数据
    /// </summary>
    [Serializable]
    public class LoginUserDataModel : BindingBaseModel
    {
        /// <summary>
        /// Backing field for Version, so that a version change notifies bound views.
        /// </summary>
        private string _version;

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 登录日期
        /// </summary>
        public DateTime LoginDate { get; set; }
        /// <summary>
        /// 认证信息
        /// </summary>
        public AuthorizationDataModel Authorization { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string Account { get; set; }

        /// <summary>
        /// 用户-所属部门Id
        /// </summary>
        public long DepartmentId { get; set; }

        /// <summary>
        /// 用户-所属部门名称
        /// </summary>
        public string DepartmentName { get; set; }

        /// <summary>
        /// 用户-邮箱地址
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// 用户-所属企业Id
        /// </summary>
        public long EnterpriseId { get; set; }

        /// <summary>
        /// 用户-所属企业名称
        /// </summary>
        public string EnterpriseName { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 身份证号
        /// </summary>
        public string Idcard { get; set; }

        /// <summary>
        /// 数据等级，0-维护员，1-管理员 
        /// </summary>
        public int InternalRole { get; set; }

        /// <summary>
        /// 是否可以创建培训（1可以，0不可以）
        /// </summary>
        public bool IsSupportAddTraining { get; set; }

        /// <summary>
        /// 追加描述
        /// </summary>
        public string Job { get; set; }

        /// <summary>
        /// 用户职位
        /// </summary>
        public string JobTitle { get; set; }

        /// <summary>
        /// 入职日期
        /// </summary>
        public string OnBoardDate { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// 用户角色ID
        /// </summary>
        public long RoleId { get; set; }

        /// <summary>
        /// 用户角色名称
        /// </summary>
        public string RoleName { get; set; }

        /// <summary>
        /// 版本信息
        /// </summary>
        public string Version
        {
            get => _version;
            // The only property here that raises change notifications; the others change silently
            // after binding.
            set => SetProperty(ref _version, value);
        }
    }
}
