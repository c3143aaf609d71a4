using System.Runtime.CompilerServices;

namespace galdalio.sw.libary.system.io
{
    /// <summary>
    /// ログエントリ(ログファイルの記述内容)
    /// </summary>
    public class LogEntry
    {
        /// <summary>
        /// One DateTime.Now, taken when the entry is created, gives both time stamps.
        /// </summary>
        public LogEntry() {
            System.DateTime Now = System.DateTime.Now;
            TimeStampTicks = Now.Ticks;
            TimeStamp = Now.ToString("yyyy/MM/dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// ログティック数(Read-Only)
        /// </summary>
        public long TimeStampTicks { get; }

        /// <summary>
        ///  システム発生日時(Read-Only)
        /// </summary>
        public string TimeStamp { get; }

        /// <summary>
        /// イベントレベル
        /// </summary>
        public LogEventLevel EventLevel { get; set; }

        /// <summary>
        /// 記録メッセージ(.Messageなど)
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 記録フィールド(Detail内容)
        /// </summary>
        public string Detail { get; set; }

        /// <summary>
        /// 呼び出し元モジュール
        /// </summary>
        public string CallerMemberName { get; set; }

        /// <summary>
        /// 呼び出し元モジュールファイルパス
        /// </summary>
        public string CallerFilePath { get; set; }

        /// <summary>
        /// モジュール内行数
        /// </summary>
        public int CallerLineNumber { get; set; }

        /// <summary>
        /// (Option)モジュール判別識別子
        /// </summary>
        public string Id { get; set; }
    }
}
