/*
 * Supplies the suffix appended to lowercased file names to build file-mutex names.
 */
namespace galdalio.sw.libary.system.threading
{
    public class Mutex : BaseClass
    {
        /// <summary>
        /// MUTEX指定後辞
        /// </summary>
        public static string MutexExtention { get { return ".file.mutex"; } }
    }
}
