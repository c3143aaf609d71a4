/*
 * Buffers log entries in a concurrent queue and appends them to a file from a background task, one
 * JSON-style line per entry. Write and its overloads only enqueue, optionally echoing to the
 * console. Start launches a loop that drains the queue and then waits QueueInterval milliseconds,
 * and Stop cancels the wait, waits for the loop to end and writes what is left. File writes go
 * through File.Write, so they take the same per-file-name mutex as other File calls. Entries
 * queued on an instance built without a configuration are written only after Start is called, or
 * when Stop drains them.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace galdalio.sw.libary.system.io
{
    public class Log : BaseClass
    {
        #region Members
        private LogConfiguration _Configuration { get; set; }
        /// <summary>
        /// When nothing has been set, each read returns a new default LogConfiguration, so changes
        /// made to that returned object are not kept; assign Configuration to keep settings.
        /// </summary>
        public LogConfiguration Configuration { get { return _Configuration?? new LogConfiguration() ; }set { _Configuration = value; } }
        #endregion

        #region Private
        /// <summary>
        /// キューWriteValue/Read (OnWindowsService) :line1-9
        /// Callers' threads, the background task and Stop use it at once, so it is a concurrent queue.
        /// </summary>
        private ConcurrentQueue<LogEntry> _LogEntryQueue { get; set; } = new ConcurrentQueue<LogEntry>();
        /// <summary>
        /// スレッド参照(ローカル)
        /// </summary>
        private System.Threading.Tasks.Task _LocalTask { get; set; }
        /// <summary>
        /// スレッド状態
        /// </summary>
        private bool _IsRunning = false;
        /// <summary>
        ///  スレッドTask管理
        /// </summary>
        private CancellationTokenSource _CancellationTokenSource { get; set; }
        /// <summary>
        ///  スレッドキャンセル識別子
        /// </summary>
        private CancellationToken _CancellationToken { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// ログオブジェクト初期化(規定値で構築されます)
        /// </summary>
        public Log() {
        }

        /// <summary>
        /// ログオブジェクト初期化(規定値で構築されます)
        /// </summary>
        /// <param name="LogConfiguration"></param>
        public Log(LogConfiguration LogConfiguration) {
            // The configuration is stored before Start so the background loop reads the caller's
            // Path and QueueInterval.
            Configuration = LogConfiguration;
            Start();
        }
        #endregion

        #region Instance methods
        #region Thread task methods
        /// <summary>
        /// Task実行開始
        /// </summary>
        /// <returns></returns>
        public bool Start() {
            try {
                // A second Start while running does nothing and still returns true.
                if (!_IsRunning) {
                    _LocalTask = null;
                    if (_LogEntryQueue == null) _LogEntryQueue = new ConcurrentQueue<LogEntry>();
                    _IsRunning = true;
                    // A fresh token source is needed because Stop leaves the previous one
                    // canceled, which would end every wait at once.
                    _CancellationTokenSource = new CancellationTokenSource();
                    _CancellationToken = _CancellationTokenSource.Token;
                    // Task.Run with an async lambda returns a task for the whole loop, which Stop
                    // waits on; the token only prevents the start if it is already canceled.
                    _LocalTask = Task.Run(() => ProcessQueueAsync(), _CancellationToken);
                }
                return true;
            }
            catch (Exception)
            {
                // On failure the partial start is undone and whatever was queued is written out.
                Stop();
                return false;
            }
            finally {
            }
        }

        /// <summary>
        /// Task実行開始(非同期)
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StartAsync() {
            try {
                // Same steps as Start; nothing is awaited unless the start fails.
                if (!_IsRunning) {
                    _LocalTask = null;
                    if (_LogEntryQueue == null) _LogEntryQueue = new ConcurrentQueue<LogEntry>();
                    _IsRunning = true;
                    _CancellationTokenSource = new CancellationTokenSource();
                    _CancellationToken = _CancellationTokenSource.Token;
                    _LocalTask = Task.Run(() => ProcessQueueAsync(), _CancellationToken);
                }
                return true;
            }
            catch (Exception)
            {
                await StopAsync();
                return false;
            }
            finally {
            }
        }

        /// <summary>
        ///  Task実行停止
        /// </summary>
        /// <returns></returns>
        public bool Stop() {
            try {
                if (_CancellationTokenSource != null) _CancellationTokenSource.Cancel();
                // Cancelling wakes the background loop from its sleep and clearing the flag ends it.
                // Stop waits for it to end, then writes the entries still queued on the caller's thread.
                _IsRunning = false;
                // WaitAny has no timeout and does not rethrow a fault of the loop task, so Stop
                // goes on once the loop has ended, however it ended.
                if (_LocalTask != null) Task.WaitAny(_LocalTask);

                //dequeue remaining
                if (_LogEntryQueue != null) {
                    while (_LogEntryQueue.TryDequeue(out LogEntry Entry))  ProcessQueueWrite(Entry);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally {
                // Clearing the reference means a second Stop skips the wait and only drains the
                // queue.
                _LocalTask = null;
            }
        }

        /// <summary>
        ///  Task実行停止(非同期)
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StopAsync() {
            try {
                if (_CancellationTokenSource != null) _CancellationTokenSource.Cancel();
                // Cancelling wakes the background loop from its sleep and clearing the flag ends it.
                // Stop waits for it to end, then writes the entries still queued on the caller's thread.
                _IsRunning = false;
                // WhenAny completes when the loop ends and does not rethrow its fault.
                if (_LocalTask != null) await Task.WhenAny(_LocalTask);

                //dequeue remaining
                if (_LogEntryQueue != null) {
                    while (_LogEntryQueue.TryDequeue(out LogEntry Entry))  await ProcessQueueWriteAsync(Entry);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally {
                _LocalTask = null;
            }
        }

        /// <summary>
        /// 処理(複数扱いは行わない)
        /// </summary>
        /// <returns></returns>
        private async Task ProcessQueueAsync() {
            // The flag is read once per pass, so a Stop during a drain lets that drain finish
            // before the loop exits.
            while (_IsRunning) {
                try {
                    #region process --> exhausively 激しく/徹底的に
                    if (_LogEntryQueue == null) _LogEntryQueue = new ConcurrentQueue<LogEntry>();
                    // Each pass empties the queue, including entries added while it drains, before
                    // the loop waits again.
                    if (_LogEntryQueue.Count > 0) {
                        while (_LogEntryQueue.TryDequeue(out LogEntry Entry)) await ProcessQueueWriteAsync(Entry);
                    }
                    #endregion
                }
                catch (Exception)
                {
                }
                finally {
                }
                // This blocks a pool thread. A new entry can wait up to QueueInterval before it is
                // written; with the default that is 10000 ms. Stop's cancel ends the wait at once.
                _CancellationToken.WaitHandle.WaitOne(Configuration.QueueInterval);
            }
        }

        /// <summary>
        /// 処理(複数扱いは行わない)
        /// </summary>
        /// <returns></returns>
        private async Task<bool> ProcessQueueWriteAsync(LogEntry Entry) {
            try {
                #region process --> exhausively 激しく/徹底的に
                //JSON形式に変換
                //！！末尾に`,`を追加すること！！
                string StrQuote = "\"";
                // Each entry is built by hand as one JSON-style line. Text values are written as
                // JSON strings, so quotes, backslashes and line breaks are escaped.
                string StrJson = "{ ";
                // Ticks and the caller line number are written as bare numbers, not strings.
                StrJson += string.Format("{0}TimeStampTicks{1}: {2}, ", StrQuote, StrQuote, Entry.TimeStampTicks.ToString());
                // TimeStamp goes in without escaping; its yyyy/MM/dd HH:mm:ss.fff form holds no
                // quotes or backslashes.
                StrJson += string.Format("{0}TimeStamp{1}: {2}{3}{4}, ", StrQuote, StrQuote, StrQuote, Entry.TimeStamp, StrQuote);
                // The level is written by name, for example "WARNING" for value 16.
                StrJson += string.Format("{0}EventLevel{1}: {2}{3}{4}, ", StrQuote, StrQuote, StrQuote, Entry.EventLevel.ToString(), StrQuote);
                // JsonConvert.ToString adds the surrounding quotes and the escapes; null becomes
                // "" first, so every text field is a string.
                StrJson += string.Format("{0}Message{1}: {2}, ", StrQuote, StrQuote, JsonConvert.ToString(Entry.Message ?? ""));
                StrJson += string.Format("{0}Detail{1}: {2}, ", StrQuote, StrQuote, JsonConvert.ToString(Entry.Detail ?? ""));
                StrJson += string.Format("{0}CallerMemberName{1}: {2}, ", StrQuote, StrQuote, JsonConvert.ToString(Entry.CallerMemberName ?? ""));
                StrJson += string.Format("{0}CallerFilePath{1}: {2}, ", StrQuote, StrQuote, JsonConvert.ToString(Entry.CallerFilePath ?? ""));
                StrJson += string.Format("{0}CallerLineNumber{1}: {2}, ", StrQuote, StrQuote, Entry.CallerLineNumber.ToString());
                // The last field carries no comma inside the braces.
                StrJson += string.Format("{0}Id{1}: {2} ", StrQuote, StrQuote, JsonConvert.ToString(Entry.Id ?? ""));
                // Each entry is one line ending in "},", so the file is a run of comma-terminated
                // objects rather than a single JSON document; a reader must strip the final comma
                // and add brackets to parse it as an array.
                StrJson = StrJson + " }," + System.Environment.NewLine;



                //保存へ
                return await File.WriteAsync(Configuration.Path, StrJson, true, FileRollingInterval.KB, 1024);
                #endregion
            }
            catch (Exception)
            {
                // Errors return false; the entry is already off the queue, so it is not retried.
                return false;
            }
            finally {
            }
        }

        /// <summary>
        /// 処理(複数扱いは行わない)
        /// </summary>
        /// <returns></returns>
        private bool ProcessQueueWrite(LogEntry Entry) {
            // Builds the same line as ProcessQueueWriteAsync but writes synchronously, which lets
            // Stop drain the queue on the caller's thread.
            try {
                #region process --> exhausively 激しく/徹底的に
                //JSON形式に変換
                //！！末尾に`,`を追加すること！！
                string StrQuote = "\"";
                string StrJson = "{ ";
                StrJson += string.Format("{0}TimeStampTicks{1}: {2}, ", StrQuote, StrQuote, Entry.TimeStampTicks.ToString());
                StrJson += string.Format("{0}TimeStamp{1}: {2}{3}{4}, ", StrQuote, StrQuote, StrQuote, Entry.TimeStamp, StrQuote);
                StrJson += string.Format("{0}EventLevel{1}: {2}{3}{4}, ", StrQuote, StrQuote, StrQuote, Entry.EventLevel.ToString(), StrQuote);
                StrJson += string.Format("{0}Message{1}: {2}, ", StrQuote, StrQuote, JsonConvert.ToString(Entry.Message ?? ""));
                StrJson += string.Format("{0}Detail{1}: {2}, ", StrQuote, StrQuote, JsonConvert.ToString(Entry.Detail ?? ""));
                StrJson += string.Format("{0}CallerMemberName{1}: {2}, ", StrQuote, StrQuote, JsonConvert.ToString(Entry.CallerMemberName ?? ""));
                StrJson += string.Format("{0}CallerFilePath{1}: {2}, ", StrQuote, StrQuote, JsonConvert.ToString(Entry.CallerFilePath ?? ""));
                StrJson += string.Format("{0}CallerLineNumber{1}: {2}, ", StrQuote, StrQuote, Entry.CallerLineNumber.ToString());
                StrJson += string.Format("{0}Id{1}: {2} ", StrQuote, StrQuote, JsonConvert.ToString(Entry.Id ?? ""));
                // Any change to the line format has to be made in both this method and
                // ProcessQueueWriteAsync.
                StrJson = StrJson + " }," + System.Environment.NewLine;



                //保存へ
                return File.Write(Configuration.Path, StrJson, true, FileRollingInterval.KB, 1024);
                #endregion
            }
            catch (Exception)
            {
                // As in the async version, a failed write loses the entry.
                return false;
            }
            finally {
            }
        }
        #endregion

        #region Queue/Write methods
        /// <summary>
        /// Write
        /// </summary>
        /// <param name="Entry"></param>
        /// <returns></returns>
        public bool Write(LogEntry Entry) {
            try {
                // A null entry throws inside the try, so the caller gets false, not an exception.
                if (Entry == null) throw new Exception("Entry object is [null]");

                if (_LogEntryQueue == null) _LogEntryQueue = new ConcurrentQueue<LogEntry>();
                // Enqueuing does not touch the file; the entry waits for the next drain, up to
                // QueueInterval later, while the console echo below happens at once.
                _LogEntryQueue.Enqueue(Entry);

                //コンソール出力を同時に行うかどうか
                if (Configuration.OutputConsole) System.Console.WriteLine(string.Format("LOG: {0} {1} > {2}", Entry.TimeStamp, Entry.EventLevel.ToString(), Entry.Message));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally {
            }
        }

        /// <summary>
        /// When the caller leaves the last three arguments out, the compiler fills in the calling
        /// member, file and line.
        /// </summary>
        public bool Write(LogEventLevel EventLevel, string Message = "", string Detail = "", string Id = "", [CallerMemberName] string CallerMemberName = "", [CallerFilePath] string CallerFilePath = "", [CallerLineNumber] int CallerLineNumber = 0) {
            // The time stamp is taken here, when Write is called, not when the entry reaches the
            // file.
            LogEntry Entry = new LogEntry();
            Entry.CallerFilePath = CallerFilePath;
            Entry.CallerLineNumber = CallerLineNumber;
            Entry.CallerMemberName = CallerMemberName;
            Entry.EventLevel = EventLevel;
            Entry.Message = Message;
            Entry.Detail = Detail;
            Entry.Id = Id;
            return Write(Entry);
        }

        public bool Write(LogEventLevel EventLevel, Exception Exception, string Id = "", [CallerMemberName] string CallerMemberName = "", [CallerFilePath] string CallerFilePath = "", [CallerLineNumber] int CallerLineNumber = 0) {
            // Unlike Write(LogEntry), a null exception throws to the caller, because this check is
            // outside any try.
            if (Exception == null) throw new Exception("Exception object [null]");
            LogEntry Entry = new LogEntry();
            Entry.CallerFilePath = CallerFilePath;
            Entry.CallerLineNumber = CallerLineNumber;
            Entry.CallerMemberName = CallerMemberName;
            Entry.EventLevel = EventLevel;
            Entry.Message = string.IsNullOrWhiteSpace(Exception.Message) ? "" : Exception.Message;
            // StackTrace is null for an exception that was never thrown, and that case is stored
            // as an empty Detail.
            Entry.Detail = string.IsNullOrWhiteSpace(Exception.StackTrace) ? "": Exception.StackTrace;
            Entry.Id = Id;
            return Write(Entry);
        }


        /// <summary>
        /// Write (Async)
        /// </summary>
        /// <param name="Entry"></param>
        /// <returns></returns>
        public async Task<bool> WriteAsync(LogEntry Entry) {
            // Only the enqueue runs on the pool thread; awaiting this does not wait for the file
            // write.
            return await Task.Run(() => Write(Entry));
        }

        public async Task<bool> WriteAsync(LogEventLevel EventLevel, string Message = "", string Detail = "", string Id = "", [CallerMemberName] string CallerMemberName = "", [CallerFilePath] string CallerFilePath = "", [CallerLineNumber] int CallerLineNumber = 0) {
            // The caller attributes on WriteAsync capture the original call site and pass it on
            // explicitly, so the lambda is not recorded as the caller.
            return await Task.Run(() => Write(EventLevel, Message, Detail, Id, CallerMemberName, CallerFilePath, CallerLineNumber));
        }

        public async Task<bool> WriteAsync(LogEventLevel EventLevel, Exception Exception, string Id = "", [CallerMemberName] string CallerMemberName = "", [CallerFilePath] string CallerFilePath = "", [CallerLineNumber] int CallerLineNumber = 0) {
            // A null Exception throws inside the pool task, so awaiting this rethrows it.
            return await Task.Run(() => Write(EventLevel, Exception, Id, CallerMemberName, CallerFilePath, CallerLineNumber));
        }
        #endregion
        #endregion
    }

}
