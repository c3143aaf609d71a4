/*
 * Thin wrappers over Newtonsoft.Json's JsonConvert with default settings, turning objects into
 * JSON text and back, typed or untyped. Each async method runs its synchronous twin on a pool
 * thread, and exceptions from the library surface when the task is awaited.
 */
using System;
using System.Threading.Tasks;

namespace galdalio.sw.libary.system.runtime
{
    public class Serialization : BaseClass
    {
        #region JSON
        #region Serialize
        /// <summary>
        /// オブジェクトをJSON文字列に生成
        /// </summary>
        /// <param name="Data">オブジェクト</param>
        /// <returns>生成したJSON文字列を返します</returns>
        public static string SerializeObject(Object Data) {

            // Default settings keep property names as declared and write no type information, so
            // reading the text back needs the target type.
            return Newtonsoft.Json.JsonConvert.SerializeObject(Data);
        }

        /// <summary>
        /// オブジェクトをJSON文字列に生成(非同期)
        /// </summary>
        /// <param name="Data">オブジェクト</param>
        /// <returns>生成したJSON文字列を返します</returns>
        public static async Task<string> SerializeObjectAsync(Object Data) {
            // Only moves the work to the pool; the text is the same as SerializeObject returns.
            return await Task.Run(() => SerializeObject(Data));
        }
        #endregion

        #region Deserialize
        /// <summary>
        /// JSON文字列をオブジェクトに逆変換
        /// </summary>
        /// <typeparam name="T">オブジェクト型</typeparam>
        /// <param name="Data">JSON文字列</param>
        /// <returns>変換したオブジェクトを返します</returns>
        public static T DeserializeObject<T>(string Data) {

            // Malformed JSON makes JsonConvert throw; nothing here catches it.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Data);
        }

        /// <summary>
        /// JSON文字列をオブジェクトに逆変換(非同期)
        /// </summary>
        /// <typeparam name="T">オブジェクト型</typeparam>
        /// <param name="Data">JSON文字列</param>
        /// <returns>変換したオブジェクトを返します</returns>
        public static async Task<T> DeserializeObjectAsync<T>(string Data) {
            return await Task.Run(() => DeserializeObject<T>(Data));
        }

        /// <summary>
        /// JSON文字列をオブジェクトに逆変換:フィールド型の変換はしません
        /// </summary>
        /// <param name="Data">JSON文字列</param>
        /// <returns>変換したオブジェクトを返します</returns>
        public static object DeserializeObject(string Data) {
            // Without a target type, objects come back as JObject and arrays as JArray, leaving
            // field values as JSON tokens.
            return Newtonsoft.Json.JsonConvert.DeserializeObject(Data);
        }

        /// <summary>
        /// JSON文字列をオブジェクトに逆変換:フィールド型の変換はしません(非同期)
        /// </summary>
        /// <param name="Data">JSON文字列</param>
        /// <returns>変換したオブジェクトを返します</returns>
        public static async Task<object> DeserializeObjectAsync(string Data) {
            return await Task.Run(() => DeserializeObject(Data));
        }
        #endregion
        #endregion
    }
}
