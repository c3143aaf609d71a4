namespace galdalio.sw.libary.system.io
{
    /// <summary>
    /// ファイルスプリットのインターバル
    /// </summary>
    public enum FileRollingInterval
    {
        /// <summary>
        /// KB(デフォルト分割サイズ:1024KB[1MB])
        /// </summary>
        KB = 1,
        /// <summary>
        /// 無限(分割しない)
        /// </summary>
        INFINITE = 2,
        /// <summary>
        /// 1分ごと
        /// </summary>
        MINUTE = 4,
        /// <summary>
        /// 1時間ごと
        /// </summary>
        HOUR = 8,
        /// <summary>
        /// 日ごと
        /// </summary>
        DAY = 16,
        /// <summary>
        /// 月ごと
        /// </summary>
        MONTH = 32,
        /// <summary>
        /// 年ごと
        /// </summary>
        YEAR = 64
    }
}
