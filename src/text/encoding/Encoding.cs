/*
 * Exposes UTF-8 as the library's default text encoding through one static property.
 */
using System.Text;

namespace galdalio.sw.libary.system.text.encoding
{
    public class Encoding
    {
        /// <summary>
        /// 既定のアプリケーション・エンコーディング
        /// </summary>
        public static System.Text.Encoding DefaultEncoding { get { return System.Text.Encoding.UTF8; } }
    }
}
