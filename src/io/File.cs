/*
 * Reads and writes whole files, serializing access by file name through a named system mutex so
 * that threads and processes using these methods do not touch the same file at once. Every method
 * builds the mutex name from the lowercased file name and the suffix from the threading Mutex
 * class, opens or creates it, and waits without a timeout. It then does the I/O and releases and
 * disposes the mutex in finally. Bad arguments throw before the lock is taken, while I/O failures
 * are caught and turned into false, an empty string or null. The async methods only run the
 * synchronous ones on a pool thread.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using galdalio.sw.libary.system.threading;

namespace galdalio.sw.libary.system.io
{
    public class File : BaseClass
    {
        #region Write
        /// <summary>
        /// ファイルに書込
        /// </summary>
        /// <param name="Path">ファイルパス(フルパスで)</param>
        /// <param name="Data">書込データ</param>
        /// <param name="Append">追加モードかどうか/初期値[false] 追加モード[true]</param>
        /// <param name="RollingInterval">ファイルインターバル</param>
        /// <param name="IntervalSize">インターバルサイズ ローリングで設定される値をサイズとして設定できる Kilobytesも値に設定可能</param>
        /// <returns>True書込成功 / False書込失敗</returns>
        public static bool Write(string Path,
            string Data,
            bool Append = false,
            FileRollingInterval RollingInterval = FileRollingInterval.KB,
            long IntervalSize = 1024)
        {
            // A whitespace-only path or empty data throws instead of returning false.
            if (string.IsNullOrWhiteSpace(Path) || string.IsNullOrEmpty(Data)) throw new Exception("Parameter input error");
            FileInfo FileInfo = new FileInfo(Path);
            if (FileInfo == null) throw new Exception("File path specification error");
            System.Threading.Mutex Mutex = null;
            bool Locked = false;
            try
            {
                try
                {
                    // The name depends only on the file name, not its folder, so logs/app.txt and
                    // data/app.txt share one lock; the Global prefix puts it in the machine-wide
                    // namespace on Windows.
                    Mutex = System.Threading.Mutex.OpenExisting(@"Global\" + FileInfo.Name.ToLower() + galdalio.sw.libary.system.threading.Mutex.MutexExtention);
                }
                catch (Exception)
                {
                    // Opening fails when no mutex of that name exists yet; creating it without
                    // initial ownership leaves the WaitOne below to take it.
                    Mutex = new System.Threading.Mutex(false, @"Global\" + FileInfo.Name.ToLower() + galdalio.sw.libary.system.threading.Mutex.MutexExtention);
                }
                // WaitOne without a timeout blocks until the lock is free; if it throws instead,
                // the catch below returns false without writing.
                if (Mutex.WaitOne())
                {
                    // AppendAllText creates the file when it is missing; WriteAllText replaces
                    // whatever the file held.
                    Locked = true;
                    //ロック取得
                    if (Append)
                        System.IO.File.AppendAllText(FileInfo.FullName, Data);
                    else
                        System.IO.File.WriteAllText(FileInfo.FullName, Data);

                }
                // WaitOne without a timeout returns true or throws, so getting here means the
                // write finished.
                return true;
            }
            catch (Exception) {
                // Any I/O failure, such as a missing directory or denied access, ends here as
                // false.
                return false;
            }
            finally {
                // Only the thread whose WaitOne took the lock releases it.
                if (Locked) Mutex.ReleaseMutex();
                // Disposing closes this process's handle; the named mutex itself lives on while
                // other handles to it stay open.
                Mutex?.Dispose();
                Mutex = null;
                FileInfo = null;
            }
        }

        /// <summary>
        /// ファイルに書込
        /// </summary>
        /// <param name="Path">ファイルパス(フルパスで)</param>
        /// <param name="Data">書込データ</param>
        /// <param name="Append">追加モードかどうか/初期値[false] 追加モード[true]</param>
        /// <param name="RollingInterval">ファイルインターバル</param>
        /// <param name="IntervalSize">インターバルサイズ ローリングで設定される値をサイズとして設定できる Kilobytesも値に設定可能</param>
        /// <returns>True書込成功 / False書込失敗</returns>
        public static bool Write(string Path,
            byte[] Data,
            bool Append = false,
            FileRollingInterval RollingInterval = FileRollingInterval.KB,
            long IntervalSize = 1024)
        {
            // The byte overload rejects null and zero-length arrays the same way the string
            // overload rejects empty text.
            if (string.IsNullOrWhiteSpace(Path) || Data == null || Data.Length < 1) throw new Exception("Parameter input error");
            FileInfo FileInfo = new FileInfo(Path);
            if (FileInfo == null) throw new Exception("File path specification error");

            //システムのロックに入る
            System.Threading.Mutex Mutex = null;
            bool Locked = false;
            try
            {
                try
                {
                    Mutex = System.Threading.Mutex.OpenExisting(@"Global\" + FileInfo.Name.ToLower() + galdalio.sw.libary.system.threading.Mutex.MutexExtention);
                }
                catch (Exception)
                {
                    Mutex = new System.Threading.Mutex(false, @"Global\" + FileInfo.Name.ToLower() + galdalio.sw.libary.system.threading.Mutex.MutexExtention);
                }
                if (Mutex.WaitOne())
                {
                    Locked = true;
                    //ロック取得
                    if (Append)
                    {
                        // FileMode.Append is allowed only with FileAccess.Write and creates the
                        // file when it is missing; FileShare.None also keeps out openers that do
                        // not use this mutex.
                        using (FileStream fs = System.IO.File.Open(FileInfo.FullName, FileMode.Append, FileAccess.Write, FileShare.None))
                        {
                            fs.Write(Data, 0, Data.Length);
                        }
                    }
                    else
                    {
                        // Create truncates an existing file to zero length before the bytes are
                        // written.
                        using (FileStream fs = System.IO.File.Open(FileInfo.FullName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                        {
                            fs.Write(Data, 0, Data.Length);
                        }
                    }
                }
                return true;
            }
            catch (Exception) {
                return false;
            }
            finally {
                if (Locked) Mutex.ReleaseMutex();
                Mutex?.Dispose();
                Mutex = null;
                FileInfo = null;
            }
        }



        /// <summary>
        /// ファイルに書込(非同期)
        /// </summary>
        /// <param name="Path">ファイルパス(フルパスで)</param>
        /// <param name="Data">書込データ</param>
        /// <param name="Append">追加モードかどうか/初期値[false] 追加モード[true]</param>
        /// <param name="RollingInterval">ファイルインターバル</param>
        /// <param name="IntervalSize">インターバルサイズ ローリングで設定される値をサイズとして設定できる Kilobytesも値に設定可能</param>
        /// <returns>True書込成功 / False書込失敗</returns>
        public static async Task<bool> WriteAsync(string Path,
            string Data,
            bool Append = false,
            FileRollingInterval RollingInterval = FileRollingInterval.KB,
            long IntervalSize = 1024)
        {
            // Write runs whole on one pool thread, so WaitOne and ReleaseMutex happen on the same
            // thread, which a Mutex needs for release.
            return await Task.Run(()=> Write(Path, Data, Append, RollingInterval, IntervalSize));
        }

        /// <summary>
        /// ファイルに書込(非同期)
        /// </summary>
        /// <param name="Path">ファイルパス(フルパスで)</param>
        /// <param name="Data">書込データ</param>
        /// <param name="Append">追加モードかどうか/初期値[false] 追加モード[true]</param>
        /// <param name="RollingInterval">ファイルインターバル</param>
        /// <param name="IntervalSize">インターバルサイズ ローリングで設定される値をサイズとして設定できる Kilobytesも値に設定可能</param>
        /// <returns>True書込成功 / False書込失敗</returns>
        public static async Task<bool> WriteAsync(string Path,
            byte[] Data,
            bool Append = false,
            FileRollingInterval RollingInterval = FileRollingInterval.KB,
            long IntervalSize = 1024) {
            // Same wrapping as the string overload; parameter errors surface as an exception when
            // the task is awaited.
            return await Task.Run(() => Write(Path, Data, Append, RollingInterval, IntervalSize));
        }
        #endregion

        #region Read
        /// <summary>
        /// ファイルを文字列として読込
        /// </summary>
        /// <param name="Path">ファイルパス</param>
        /// <returns>取得した文字列</returns>
        public static string ReadAsString(string Path) {
            // Only a blank path throws; every failure after that is reported as an empty string.
            if (string.IsNullOrWhiteSpace(Path)) throw new Exception("Parameter input error");
            FileInfo FileInfo = new FileInfo(Path);
            if (FileInfo == null) throw new Exception("File path specification error");
            System.Threading.Mutex Mutex = null;
            bool Locked = false;
            try
            {
                try
                {
                    Mutex = System.Threading.Mutex.OpenExisting(@"Global\" + FileInfo.Name.ToLower() + galdalio.sw.libary.system.threading.Mutex.MutexExtention);
                }
                catch (Exception)
                {
                    Mutex = new System.Threading.Mutex(false, @"Global\" + FileInfo.Name.ToLower() + galdalio.sw.libary.system.threading.Mutex.MutexExtention);
                }
                if (Mutex.WaitOne())
                {
                    Locked = true;
                    // OpenText reads the file as UTF-8 unless a byte order mark says otherwise.
                    using (System.IO.StreamReader r = System.IO.File.OpenText(FileInfo.FullName))
                    {
                        string Data = string.Empty;
                        while (true)
                        {
                            string line = r.ReadLine();
                            if (line == null) break;
                            // Lines are joined with no separator, so line breaks are dropped: a
                            // file holding a, a newline, then b comes back as ab.
                            Data += line;
                        }
                        return Data;
                    }

                }
                return string.Empty;
            }
            catch (Exception) {
                // A missing file also lands here, so callers cannot tell it from an empty file.
                return string.Empty;
            }
            finally {
                if (Locked) Mutex.ReleaseMutex();
                Mutex?.Dispose();
                Mutex = null;
                FileInfo = null;
            }
        }



        /// <summary>
        /// ファイルを文字列として読込(非同期)
        /// </summary>
        /// <param name="Path">ファイルパス</param>
        /// <returns>取得した文字列</returns>
        public static async Task<string> ReadStringAsync(string Path)
        {
            // Task.Run keeps the lock's acquire and release on one pool thread.
            return await Task.Run(() => ReadAsString(Path));
        }



        /// <summary>
        /// ファイルをバイト配列として読込
        /// </summary>
        /// <param name="Path">ファイルパス</param>
        /// <returns>取得したバイト配列</returns>
        public static byte[] ReadBytes(string Path) {
            // As in ReadAsString, only a blank path throws; other failures give null.
            if (string.IsNullOrWhiteSpace(Path)) throw new Exception("Parameter input error");
            FileInfo FileInfo = new FileInfo(Path);
            if (FileInfo == null) throw new Exception("File/Path specification error");
            System.Threading.Mutex Mutex = null;
            bool Locked = false;
            try
            {
                try
                {
                    Mutex = System.Threading.Mutex.OpenExisting(@"Global\" + FileInfo.Name.ToLower() + galdalio.sw.libary.system.threading.Mutex.MutexExtention);
                }
                catch (Exception)
                {
                    Mutex = new System.Threading.Mutex(false, @"Global\" + FileInfo.Name.ToLower() + galdalio.sw.libary.system.threading.Mutex.MutexExtention);
                }
                if (Mutex.WaitOne())
                {
                    Locked = true;
                    // FileMode.Open throws for a missing file, which the catch turns into null.
                    using (System.IO.FileStream fs = System.IO.File.Open(FileInfo.FullName, FileMode.Open, FileAccess.Read))
                    {
                        fs.Seek(0, SeekOrigin.Begin);
                        // The buffer is sized from the length at open time.
                        Byte[] buff = new Byte[fs.Length];

                        int toRead = (int)fs.Length;
                        int readLength = 0;
                        while (toRead > 0)
                        {
                            // Read may return fewer bytes than asked, so the loop advances the
                            // offset; a 10-byte file read as 6 and then 4 bytes ends with toRead
                            // at 0.
                            int length = fs.Read(buff, readLength, toRead);

                            // Zero means end of stream; if the file got shorter after the length
                            // was taken, the unread tail of buff stays zero.
                            if (length == 0)
                            {
                                break;
                            }

                            readLength += length;
                            toRead -= length;
                        }

                        return buff;
                    }
                }

                return null;
            }
            catch (Exception) {
                // Null stands for every failure, including a missing file or denied access.
                return null;
            }
            finally {
                if (Locked) Mutex.ReleaseMutex();
                Mutex?.Dispose();
                Mutex = null;
                FileInfo = null;
            }
        }



        /// <summary>
        /// ファイルをバイト配列として読込(非同期)
        /// </summary>
        /// <param name="Path">ファイルパス</param>
        /// <returns>取得したバイト配列</returns>
        public static async Task<byte[]> ReadBytesAsync(string Path)
        {
            // Runs ReadBytes on a pool thread so the mutex is acquired and released on one thread.
            return await Task.Run(() => ReadBytes(Path));
        }
        #endregion
    }
}
