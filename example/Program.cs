using System;
using galdalio.sw.libary.system.extensions.caching;
using galdalio.sw.libary.system.io;

namespace galdalio.sw.libary.system.example
{
    /// <summary>
    /// Settings kept as an entity file and in the memory cache.
    /// </summary>
    public class Settings
    {
        public string Name { get; set; }
        public int Port { get; set; }
    }

    public class Program
    {
        public static void Main() {
            // Saved as settings.ajson in the current folder, then loaded back.
            Entity.Write(new Settings { Name = "example", Port = 8080 });
            Settings Loaded = Entity.Read<Settings>();
            Console.WriteLine("Entity loaded: {0} {1}", Loaded.Name, Loaded.Port);

            // Entries go to example.log; Stop writes what is still queued.
            Log Log = new Log(new LogConfiguration { Path = "example.log", QueueInterval = 1000 });
            Log.Write(LogEventLevel.INFORMATION, "started", "port " + Loaded.Port);
            Log.Write(LogEventLevel.WARNING, "no cache yet");
            Log.Write(LogEventLevel.ERROR, new Error(Guid.NewGuid(), "example error"));
            Log.Stop();

            Memory.Keys.Add(Loaded);
            Settings Cached = Memory.Keys.Get<Settings>();
            Console.WriteLine("Cached object: {0} {1}", Cached.Name, Cached.Port);
        }
    }
}
