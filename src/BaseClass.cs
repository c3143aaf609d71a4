namespace galdalio.sw.libary.system
{
    /// <summary>
    /// Common base of the library's classes (Memory, Entity, File, Log, Serialization, Mutex).
    /// </summary>
    public class BaseClass
    {
    }
}
