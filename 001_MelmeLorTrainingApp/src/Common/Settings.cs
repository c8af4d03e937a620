/*
 * Keeps client-side values in the platform settings store reached through CrossSettings: the
 * logged-in user as serialized text with an in-memory copy, plus two flags stored as
 * "true"/"false" strings. The user is read from storage only while the in-memory copy is null, and
 * each assignment updates both places. Clear and Logout both reset the user and
 * Consts.IsAuthorization, but Clear also wipes every other stored key.
 */
using MelmeLor.Training.App.Models;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using System.Collections.Generic;

namespace MelmeLor.Training.App.Common
{
    /// <summary>
    /// 客户端缓存对象
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Evaluated on every access rather than held in a field.
        /// </summary>
        static ISettings AppSettings => CrossSettings.Current;


        /// <summary>
        /// 已登录用户
        /// </summary>
        private static LoginUserDataModel _loginUser;
        public static LoginUserDataModel LoginUser
        {
            get
            {
                // A missing or empty stored value returns null without caching anything, so the
                // next read checks storage again.
                if (_loginUser==null )
                {
                    var serviceString = AppSettings.GetValueOrDefault(nameof(LoginUser), string.Empty);
                    if (string.IsNullOrEmpty(serviceString))
                    {
                        return null;
                    }
                    _loginUser = JSON.Deserialize<LoginUserDataModel>(serviceString);
                }
                return _loginUser;
                
            }
            set
            {
                _loginUser = value;
                // A null user is stored as an empty string, which the getter treats as no user.
                AppSettings.AddOrUpdateValue(nameof(LoginUser), value == null ? string.Empty : JSON.Serialize(value));
            }
        }

        //清空全部缓存
        public static void Clear()
        {
            _loginUser = null;
            LoginUser = null;
            // Removes all keys, so afterwards IsReadme reads false and IsFirstScan reads true.
            AppSettings.Clear();
            Consts.IsAuthorization = false;
        }

        public static void Logout()
        {
            _loginUser = null;
            LoginUser = null;
            // Only the user key is removed; both flags keep their stored values.
            AppSettings.Remove(nameof(LoginUser));
            Consts.IsAuthorization = false;
        }

        public static bool IsReadme
        {
            get
            {
                var auth = AppSettings.GetValueOrDefault(nameof(IsReadme), string.Empty);
                if (string.IsNullOrEmpty(auth))
                {
                    return false;
                }
                // Stored text other than a boolean literal makes Convert.ToBoolean throw a
                // FormatException.
                return Convert.ToBoolean(auth);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(IsReadme), value == false ? "false" : "true");
            }
        }

        public static bool IsFirstScan
        {
            get
            {
                var auth = AppSettings.GetValueOrDefault(nameof(IsFirstScan), string.Empty);
                // Unlike IsReadme, a missing value defaults to true here.
                if (string.IsNullOrEmpty(auth))
                {
                    return true;
                }
                return Convert.ToBoolean(auth);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(IsFirstScan), value == false ? "false" : "true");
            }
        }


    }
}
