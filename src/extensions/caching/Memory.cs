/*
 * Keeps one object per .NET type in a process-wide in-memory cache, reached through a single
 * lazily created instance. Add stores an object under a key made from its type's lowercased full
 * name, and Get reads it back by the same type, both under one lock.
 */
using System;
using Microsoft.Extensions.Caching.Memory;

namespace galdalio.sw.libary.system.extensions.caching
{
    /// <summary>
    ///  メモリキャッシュ
    /// </summary>
    public sealed class Memory : BaseClass
    {
        #region Private
        #region Constant methods
        /// <summary>
        /// Lazy with true is thread-safe, so concurrent first reads of Keys still build only one
        /// instance and one cache.
        /// </summary>
        private static readonly Lazy<Memory> _keys = new Lazy<Memory>(() => new Memory(), true);
        //スレッドセーフロックオブジェクト
        private readonly object _lockObject = new object();
        //メモリキャッシュオブジェクト
        private readonly IMemoryCache _MemoryCache;
        #endregion
        #endregion

        #region Member properties
        /// <summary>
        /// Memory扱い器
        /// </summary>
        public static Memory Keys { get => _keys.Value; }
        #endregion

        #region Constructor
        private Memory() {
            _MemoryCache = new MemoryCache(new MemoryCacheOptions());
        }
        #endregion

        #region Instance methods
        /// <summary>
        /// オブジェクトをアドオンメモリに書込/追加
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Data"></param>
        /// <returns></returns>
        public bool Add<T>(T Data) where T : class {

            lock (_lockObject) {
                // The key depends only on T, so a second Add for the same type replaces the first
                // object; for example, a type named App.Settings is stored under app.settings.
                string Key = typeof(T).FullName.ToLowerInvariant();
                if (_MemoryCache.Set(Key, Data) == Data) return true;
                else return false;
            }
        }

        /// <summary>
        /// オブジェクトを取得する(Keyは.NETの型名を使用)
        /// </summary>
        /// <typeparam name="T">.NET型</typeparam>
        /// <returns>オブジェクト参照</returns>
        public T Get<T>() where T : class {
            lock (_lockObject) {
                string Key = typeof(T).FullName.ToLowerInvariant();
                return _MemoryCache.Get<T>(Key);
            }
        }

        /// <summary>
        /// 物理メモリの割当量
        /// </summary>
        /// <returns>バイト単位のメモリ情報</returns>
        public long PhysicalMemoryAllocation() {
            lock (_lockObject) {
                // Returns the working set of the whole process in bytes, not the size of the
                // cached objects.
                return System.Diagnostics.Process.GetCurrentProcess().WorkingSet64;
            }
        }
        #endregion
    }
}
