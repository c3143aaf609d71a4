/*
 * Saves and loads objects as JSON files. Serialization does the conversion and File does the file
 * access, whose named-mutex lock guards each read and write. Without an explicit path, the file
 * name is the type's short name lowercased plus .ajson, relative to the current directory.
 */
using System;
using galdalio.sw.libary.system.io;
using galdalio.sw.libary.system.runtime;
using System.IO;
using System.Threading.Tasks;

namespace galdalio.sw.libary.system.io
{
    public class Entity : BaseClass
    {
        #region Write
        /// <summary>
        /// エンティティをファイルに書出
        /// </summary>
        /// <typeparam name="T">エンティティ型</typeparam>
        /// <param name="Data">エンティティデータ</param>
        /// <param name="Path">保存先</param>
        /// <returns>書込に成功すればTrue</returns>
        public static bool Write<T>(T Data, string Path = "") {
            if (Data == null) throw new System.Exception("Parameter input error");
            // For example, an object of type Settings is written to settings.ajson.
            FileInfo FileInfo = new FileInfo(string.Format("{0}.ajson", typeof(T).Name.ToLower()));
            if (!string.IsNullOrEmpty(Path)) FileInfo = new FileInfo(Path);
            // Failures while writing come back as false from File.Write, but a null Data throws
            // before anything is written.
            return File.Write(FileInfo.FullName, Serialization.SerializeObject(Data));
        }


        /// <summary>
        /// エンティティをファイルに書出(非同期)
        /// </summary>
        /// <typeparam name="T">エンティティ型</typeparam>
        /// <param name="Data">エンティティデータ</param>
        /// <param name="Path">保存先</param>
        /// <returns>書込に成功すればTrue</returns>
        public static async Task<bool> WriteAsync<T>(T Data, string Path = "") {
            if (Data == null) throw new System.Exception("Parameter input error");
            FileInfo FileInfo = new FileInfo(string.Format("{0}.ajson", typeof(T).Name.ToLower()));
            if (!string.IsNullOrEmpty(Path)) FileInfo = new FileInfo(Path);
            // Serialization runs on a pool thread before the write is started.
            return await File.WriteAsync(FileInfo.FullName, await Serialization.SerializeObjectAsync(Data));
        }
        #endregion

        #region Read
        /// <summary>
        /// エンティティを読込
        /// </summary>
        /// <typeparam name="T">エンティティ型</typeparam>
        /// <param name="Path">ファイルパス</param>
        /// <returns>取得したエンティティ</returns>
        public static T Read<T>(string Path = "") {
            FileInfo FileInfo = new FileInfo(string.Format("{0}.ajson", typeof(T).Name.ToLower()));
            if (!string.IsNullOrEmpty(Path)) FileInfo = new FileInfo(Path);

            // File.ReadAsString returns an empty string instead of throwing when the file is
            // missing or unreadable, so that case reaches the deserializer.
            return Serialization.DeserializeObject<T>(File.ReadAsString(FileInfo.FullName));
        }

        /// <summary>
        /// エンティティを読込(非同期)
        /// </summary>
        /// <typeparam name="T">エンティティ型</typeparam>
        /// <param name="Filename">ファイル名</param>
        /// <param name="Path">ファイルパス</param>
        /// <returns>取得したエンティティ</returns>
        public static async Task<T> ReadAsync<T>(string Filename = "", string Path = "") {
            FileInfo FileInfo = new FileInfo(string.Format("{0}.ajson", typeof(T).Name.ToLower()));
            if (!string.IsNullOrEmpty(Filename)) FileInfo = new FileInfo(Filename);
            // Path is checked last, so when both Filename and Path are given, Path wins.
            if (!string.IsNullOrEmpty(Path)) FileInfo = new FileInfo(Path);
            return await Serialization.DeserializeObjectAsync<T>(await File.ReadStringAsync(FileInfo.FullName));
        }
        #endregion
    }
}
