/*
 * Checks Log. Write and WriteAsync queue each entry, and a background task appends it to the
 * configured path as one JSON object per line, ending in a comma. The task drains the queue every
 * QueueInterval, and Stop or StopAsync writes whatever is left. Entries record their caller and
 * time stamp and are echoed to the console unless OutputConsole is false. Entries from many
 * threads must all arrive, and null input is rejected.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using galdalio.sw.libary.system.io;
using Newtonsoft.Json.Linq;
using Xunit;

namespace galdalio.sw.libary.system.Tests
{
    public class LogTests : FolderTest
    {
        /// <summary>
        /// A file that does not exist yet counts as no lines, so checks can run before anything has
        /// been written.
        /// </summary>
        private string[] Lines(string Path) => System.IO.File.Exists(Path) ? System.IO.File.ReadAllLines(Path) : new string[0];

        [Fact]
        public void TheBackgroundTaskAppendsEachEntryAsALine() {
            string Path = Combine("app.log");
            System.IO.TextWriter Console = System.Console.Out;
            System.IO.StringWriter Echo = new System.IO.StringWriter();
            // The console is restored right after Write, yet the echo is found in it at the end,
            // so Write prints that line itself before queueing.
            System.Console.SetOut(Echo);
            long Before, After;
            Log Log = new Log(new LogConfiguration { Path = Path, QueueInterval = 100 });
            try {
                // The two readings bracket the call, so the entry's ticks must fall between them:
                // the time is taken inside Write, not when the line is written.
                Before = DateTime.Now.Ticks;
                Assert.True(Log.Write(LogEventLevel.INFORMATION, "started", "port 8080", "svc-1"));
                After = DateTime.Now.Ticks;
            }
            finally {
                System.Console.SetOut(Console);
            }
            // Waits for the whole line, new line included, so that a line still being written is not read.
            Assert.True(SpinWait.SpinUntil(() => System.IO.File.Exists(Path) && System.IO.File.ReadAllText(Path).EndsWith(Environment.NewLine), 10000));
            Assert.True(Log.Stop());

            // The trailing comma is trimmed so that the line parses as a single object.
            JObject Line = JObject.Parse(Assert.Single(Lines(Path)).TrimEnd(','));
            Assert.Equal("INFORMATION", (string)Line["EventLevel"]);
            Assert.Equal("started", (string)Line["Message"]);
            Assert.Equal("port 8080", (string)Line["Detail"]);
            Assert.Equal("svc-1", (string)Line["Id"]);
            // The caller member, file and line recorded are those of this test, not of Log's own
            // code.
            Assert.Equal(nameof(TheBackgroundTaskAppendsEachEntryAsALine), (string)Line["CallerMemberName"]);
            Assert.EndsWith("LogTests.cs", (string)Line["CallerFilePath"]);
            Assert.True((int)Line["CallerLineNumber"] > 0);
            long Ticks = (long)Line["TimeStampTicks"];
            Assert.InRange(Ticks, Before, After);
            DateTime Stamp = DateTime.ParseExact((string)Line["TimeStamp"], "yyyy/MM/dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            // Both values are compared in whole milliseconds, the precision of ".fff". For
            // example, ticks 12,345,678 and ticks 12,349,999 both give 1,234.
            Assert.Equal(Ticks / TimeSpan.TicksPerMillisecond, Stamp.Ticks / TimeSpan.TicksPerMillisecond);
            Assert.Contains("LOG: " + (string)Line["TimeStamp"] + " INFORMATION > started", Echo.ToString());
        }

        [Fact]
        public async Task StopWritesWhatIsStillQueued() {
            string Path = Combine("app.log");
            // Setting the configuration this way needs an explicit StartAsync. The constructor
            // form in the other tests writes without one.
            Log Log = new Log { Configuration = new LogConfiguration { Path = Path, QueueInterval = 60000, OutputConsole = false } };
            Assert.True(await Log.StartAsync());
            // The background task drains once at start, then sleeps for the whole test.
            await Task.Delay(500);
            Assert.True(Log.Write(new LogEntry { EventLevel = LogEventLevel.DEBUG, Message = "entry" }));
            Assert.True(Log.Write(LogEventLevel.ERROR, new InvalidOperationException("boom")));
            Assert.True(await Log.WriteAsync(new LogEntry { EventLevel = LogEventLevel.DEBUG, Message = "async entry" }));
            Assert.True(await Log.WriteAsync(LogEventLevel.WARNING, "async message"));
            Assert.True(await Log.WriteAsync(LogEventLevel.FATAL, new Exception("async boom")));
            // Quotes, backslashes and line breaks stay inside their JSON strings.
            Assert.True(Log.Write(LogEventLevel.INFORMATION, "say \"hi\"", "C:\\logs\n"));
            // The empty file shows that every Write above only queued.
            Assert.Empty(Lines(Path));
            Assert.True(await Log.StopAsync());

            string[] Messages = Lines(Path).Select(Line => (string)JObject.Parse(Line.TrimEnd(','))["Message"]).ToArray();
            // Order is kept, and for the exception overloads Message holds the exception's
            // message.
            Assert.Equal(new[] { "entry", "boom", "async entry", "async message", "async boom", "say \"hi\"" }, Messages);
            Assert.Equal("C:\\logs\n", (string)JObject.Parse(Lines(Path).Last().TrimEnd(','))["Detail"]);
        }

        [Fact]
        public async Task WritersOnManyThreadsLoseNoEntry() {
            string Path = Combine("app.log");
            // An interval of 1 keeps the background task draining almost all the time, so
            // enqueueing and draining overlap.
            Log Log = new Log(new LogConfiguration { Path = Path, QueueInterval = 1, OutputConsole = false });
            // Callers on threads of their own enqueue while the background task drains the queue.
            Task[] Tasks = Enumerable.Range(0, 4).Select(N => Task.Factory.StartNew(() => {
                for (int I = 0; I < 2000; I++) Log.Write(LogEventLevel.INFORMATION, N + "-" + I);
            }, TaskCreationOptions.LongRunning)).ToArray();
            await Task.WhenAll(Tasks);
            Assert.True(Log.Stop());
            // 4 threads × 2000 entries = 8000 distinct "N-I" messages, so each entry must reach
            // the file once.
            Assert.Equal(8000, Lines(Path).Distinct().Count());
        }

        [Fact]
        public void ANullEntryReturnsFalseAndANullExceptionThrows() {
            Log Log = new Log();
            Assert.False(Log.Write((LogEntry)null));
            // A null LogEntry only returns false, but a null exception throws a plain Exception.
            Assert.Throws<Exception>(() => Log.Write(LogEventLevel.ERROR, (Exception)null));
        }
    }
}
