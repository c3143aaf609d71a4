using System.IO;
using System.Runtime.CompilerServices;

namespace galdalio.sw.libary.system.io
{
    /// <summary>
    /// Defaults: file galdalio.log in the current directory, console echo on, and the queue drained
    /// every 10000 ms (10 s).
    /// </summary>
    public class LogConfiguration
    {
        #region LogConfiguration Member Fields
        /// <summary>
        /// 出力するファイルパス/名
        /// </summary>
        public string Path { get; set; } = "galdalio.log";
        /// <summary>
        /// ファイルの分割指定/分割指定で新規ファイルとして書込み
        /// </summary>
        public FileRollingInterval FileRollingInterval { get; set; } = FileRollingInterval.KB;
        /// <summary>
        /// 分割のサイズ[KB]
        /// default 8k
        /// </summary>
        public long FileIntervalSize { get; set; } = 8192;
        /// <summary>
        ///  出力するログレベル (1～64[ビット])
        /// </summary>
        public int EventLevel { get; set; } = 1;
        /// <summary>
        /// コンソール画面にも出力する場合はTrue
        /// </summary>
        public bool OutputConsole { get; set; } = true;
        /// <summary>
        /// タスクキュー処理を行う制御間隔(ms)
        /// </summary>
        public int QueueInterval { get; set; } = 10000;
        #endregion
    }
}
