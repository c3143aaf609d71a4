/*
 * Exposes the current application domain's base directory through a static property.
 */
using System;
using System.IO;

namespace galdalio.sw.libary.system.io
{
    public class Directory
    {
        public static string BaseDirectory { get { return AppDomain.CurrentDomain.BaseDirectory; } }
    }
}
