/*
 * Wraps Json.NET behind static helpers for serializing, deserializing and reformatting JSON.
 * Several overloads build their settings through SerializerSetting, which caps reading depth at
 * ten, fixes the date format and marks every error handled. The ignoreCollection variants swap in
 * EntityCollectionContractResolver so that members carrying the ORM attribute are skipped.
 * DeserializeObject without a type turns the parsed tree into Hashtable, ArrayList, DateTime and
 * primitive values through ToObject.
 */
using System;
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace MelmeLor.Training.App.Common
{
    public static class JSON
    {
        public static T Deserialize<T>(string json)
        {
            // Defaults to ignoreCollection true, so members with the ORM attribute are skipped.
            return JSON.Deserialize<T>(json, true);
        }

        /// <summary>
        /// 使用自定义类型解析器
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="json">字符串</param>
        /// <param name="settings">设置</param>
        /// <returns>返回类型</returns>
        public static T Deserialize<T>(string json, JsonSerializerSettings settings)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        /// <summary>
        /// 使用自定义类型解析器
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="json">字符串</param>
        /// <param name="converter">参数</param>
        /// <returns>返回类型</returns>
        public static T Deserialize<T>(string json, params JsonConverter[] converter)
        {
            return JsonConvert.DeserializeObject<T>(json, converter);
        }

        public static T Deserialize<T>(string json, bool ignoreCollection)
        {
            // Each call gets a fresh settings object, so swapping the resolver here does not
            // affect other calls.
            JsonSerializerSettings settings = SerializerSetting();
            if (ignoreCollection)
            {
                // The replacement resolver keeps the same serializable-interface and
                // serializable-attribute options as the default one.
                settings.ContractResolver = new EntityCollectionContractResolver
                {
                    IgnoreSerializableInterface = true,
                    IgnoreSerializableAttribute = true
                };
            }

            return Deserialize<T>(json, settings);
        }

        /// <summary>
        /// 匿名对象反解析
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <param name="anonymousTypeObject"></param>
        /// <returns></returns>
        public static T DeserializeAnonymousType<T>(string json, T anonymousTypeObject)
        {
            // The sample object only supplies the anonymous type; its values are not used.
            return JsonConvert.DeserializeAnonymousType<T>(json, anonymousTypeObject, SerializerSetting());
        }

        public static object DeserializeObject(string json)
        {
            // Null or empty input returns an empty string, not null.
            if (string.IsNullOrEmpty(json))
            {
                return string.Empty;
            }

            // Without a target type, objects and arrays come back as JObject and JArray, and
            // primitives come back as plain values such as strings.
            object result = JsonConvert.DeserializeObject(json);

            // A JSON string whose content is itself JSON is parsed a second time. For example,
            // "\"{\\\"a\\\":1}\"" yields the object {"a":1}. Plain text stays the string.
            if (result is string)
            {
                try
                {
                    result = JsonConvert.DeserializeObject(result.ToString());
                }
                catch (JsonException) { }
            }

            return JSON.ToObject(result);
        }

        public static object DeserializeObject(string json, Type type)
        {
            // Uses Json.NET defaults rather than SerializerSetting.
            return JsonConvert.DeserializeObject(json, type);
        }

        /// <summary>
        /// 格式化JSON字符串
        /// </summary>
        /// <param name="json">原JSON字符串</param>
        /// <param name="isformat">是否需要格式化</param>
        /// <returns></returns>
        public static string FormatJson(string json, bool isformat)
        {
            JsonSerializer serializer = new JsonSerializer();
            TextReader tr = new StringReader(json);
            JsonTextReader jtr = new JsonTextReader(tr);

            object obj = serializer.Deserialize(jtr);
            // A null result, as from empty input or the literal null, returns the input text
            // unchanged.
            if (obj != null)
            {
                StringWriter textWriter = new StringWriter();
                // Indentation and IndentChar only take effect when isformat selects Indented
                // output.
                JsonTextWriter jsonWriter = new JsonTextWriter(textWriter)
                {
                    Formatting = isformat ? Formatting.Indented : Formatting.None,
                    Indentation = 4,
                    IndentChar = ' '
                };
                serializer.Serialize(jsonWriter, obj);
                return textWriter.ToString();
            }
            else
            {
                return json;
            }
        }

        public static string Serialize(object data, bool ignoreCollection)
        {
            JsonSerializerSettings settings = SerializerSetting();

            if (ignoreCollection)
            {
                settings.ContractResolver = new EntityCollectionContractResolver
                {
                    IgnoreSerializableInterface = true,
                    IgnoreSerializableAttribute = true
                };
            }

            return Serialize(data, settings);
        }

        public static string Serialize(object data)
        {
            // Delegates with ignoreCollection true, so ORM-attributed members are left out.
            return JSON.Serialize(data, true);
        }

        /// <summary>
        /// 序列化对象为字符串
        /// </summary>
        /// <param name="data">对象</param>
        /// <param name="settings">设置</param>
        /// <returns>JSON字符串</returns>
        public static string Serialize(object data, JsonSerializerSettings settings)
        {
            return JsonConvert.SerializeObject(data, settings);
        }

        /// <summary>
        /// 使用属性解析器
        /// </summary>
        /// <param name="data"></param>
        /// <param name="formatting">Formatting.Indented 样式格式化</param>
        /// <param name="converter"></param>
        /// <returns></returns>
        public static string Serialize(object data, Formatting formatting, params JsonConverter[] converter)
        {
            return JsonConvert.SerializeObject(data, formatting, converter);
        }

        public static string SerializeFormat(object data)
        {
            JsonSerializerSettings settings = SerializerSetting();
            // Each object is written with a $id marker and later occurrences become $ref, so
            // shared or cyclic graphs serialize each object once.
            settings.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
            return JsonConvert.SerializeObject(data, Formatting.Indented, settings);
        }

        public static string Serialize(object data, bool formatting, bool preserveReferences)
        {
            // When formatting is false, preserveReferences is ignored and the compact
            // Serialize(data) path is used. The indented path keeps the default resolver, so
            // ORM-attributed members are included there, unlike in Serialize(data).
            if (formatting)
            {
                JsonSerializerSettings settings = SerializerSetting();
                if (preserveReferences)
                {
                    settings.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
                }

                return JsonConvert.SerializeObject(data, Formatting.Indented, settings);
            }

            return JSON.Serialize(data);
        }

        /// <summary>
        /// 序列化设置
        /// </summary>
        /// <returns></returns>
        private static JsonSerializerSettings SerializerSetting()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                MaxDepth = 10,
                ContractResolver = new DefaultContractResolver
                {
                    IgnoreSerializableInterface = true,
                    IgnoreSerializableAttribute = true
                }
            };
            // Marking every error handled makes Json.NET continue past the failing value instead
            // of throwing.
            settings.Error += (obj, args) =>
            {
                args.ErrorContext.Handled = true;
                return;
            };
            // Dates are written with a space between date and time, with no zone and no fractional
            // seconds.
            settings.DateFormatString = "yyyy-MM-dd HH:mm:ss";
            return settings;
        }

        private static object ToObject(object o)
        {
            if (o == null)
            {
                return null;
            }

            if (o is string)
            {
                string t = o.ToString();
                // Only a 19-character string with '-' at index 4, 'T' at index 10 and ':' at index
                // 13, the ISO layout without fraction or zone, is converted to DateTime; all other
                // strings stay strings.
                if (t.Length == 19 && t[10] == 'T'
                    && t[4] == '-' && t[13] == ':')
                {
                    o = Convert.ToDateTime(o);
                }
            }
            else if (o is JObject)
            {
                JObject obj = o as JObject;
                // Each property becomes a Hashtable entry whose value is converted recursively;
                // property order is not kept.
                Hashtable h = new Hashtable();
                foreach (var m in obj)
                {
                    h[m.Key] = ToObject(m.Value);
                }

                o = h;
            }
            else if (o is IList)
            {
                ArrayList arr = new ArrayList();
                arr.AddRange(o as IList);
                for (int i = 0, c = arr.Count; i < c; i++)
                    arr[i] = ToObject(arr[i]);
                o = arr;
            }
            else if (typeof(JValue) == o.GetType())
            {
                // A JValue is unwrapped to its underlying value and converted again, so a
                // date-shaped string held in a JValue also becomes a DateTime.
                o = ToObject(((JValue)o).Value);
            }

            return o;
        }
    }
}
