/*
 * Converts objects to JSON strings and back with DataContractJsonSerializer. When reading fails,
 * the error is shown in a message box and the type's default value is returned instead of
 * throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Runtime.Serialization.Json;

namespace BraviLix
{
    /// <summary>
    /// 实现对象的Json序列化/反序列化
    /// </summary>
    public class JsonEngine
    {
        /// <summary>
        /// 通过DataContractJsonSerializer将对象序列化为json字符串
        /// </summary>
        /// <param name="objectToSerialize">需序列化的对象</param>
        public static string Serialize(object objectToSerialize)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The serializer is built for the runtime type, so a derived object is written
                // with its own members; a null argument throws NullReferenceException here.
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(objectToSerialize.GetType());

                serializer.WriteObject(ms, objectToSerialize);
                // Rewinds the stream after writing so the reader returns the whole output rather
                // than nothing.
                ms.Position = 0;

                using (StreamReader sr = new StreamReader(ms))
                    return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// 通过DataContractJsonSerializer将数据流反序列化为对象
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="jsonString">数据源</param>
        public static T Deserialize<T>(string jsonString)
        {
            // Null or empty input returns default(T) without any message; for a class type that is
            // null, which LoadConfig treats as missing settings.
            if (jsonString == null || jsonString.Length <= 0) return default(T);

            T obj = default(T);
            try
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream(Encoding.Unicode.GetBytes(jsonString)))
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
                    obj = (T)serializer.ReadObject(ms);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

            return obj;
        }
    }
}
