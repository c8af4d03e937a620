using System;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 认证信息
    /// </summary>
    [Serializable]
    public class AuthorizationDataModel
    {
        /// <summary>
        /// 访问令牌
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// 刷新令牌
        /// </summary>
        public string RefreshToken { get; set; }

        /// <summary>
        /// 访问令牌过期时间（UTC）
        /// </summary>
        public DateTime ExpiresUtc { get; set; }
    }
}
