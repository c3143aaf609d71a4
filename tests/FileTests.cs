/*
 * Checks File's text and byte reads and writes, both sync and async, with and without append. It
 * also checks that calls on one file from many threads take turns without losing an append.
 * Missing files read as "" for text and null for bytes. Empty paths and empty data throw.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using galdalio.sw.libary.system.io;
using Xunit;

namespace galdalio.sw.libary.system.Tests
{
    public class FileTests : FolderTest
    {
        [Fact]
        public async Task WritesAppendsAndReadsTextAndBytes() {
            string Text = Combine("data.txt");
            Assert.True(File.Write(Text, "old"));
            // Without the append flag this write replaces "old", and the next call appends "cd" to
            // it.
            Assert.True(File.Write(Text, "ab\n"));
            Assert.True(await File.WriteAsync(Text, "cd", true));
            // The expected "abcd" shows that the line break written after "ab" does not come back
            // through either read.
            Assert.Equal("abcd", File.ReadAsString(Text));
            Assert.Equal("abcd", await File.ReadStringAsync(Text));

            string Bytes = Combine("data.bin");
            Assert.True(await File.WriteAsync(Bytes, new byte[] { 1, 2 }));
            Assert.True(File.Write(Bytes, new byte[] { 3 }, true));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadBytes(Bytes));
            Assert.Equal(new byte[] { 1, 2, 3 }, await File.ReadBytesAsync(Bytes));
        }

        [Fact]
        public void AShorterByteWriteLeavesExactlyTheNewBytes() {
            string Bytes = Combine("data.bin");
            File.Write(Bytes, new byte[] { 1, 2, 3, 4, 5 });
            // A write without append replaces the whole file: five bytes become one, rather than
            // only the first byte being overwritten.
            Assert.True(File.Write(Bytes, new byte[] { 9 }));
            Assert.Equal(new byte[] { 9 }, File.ReadBytes(Bytes));
        }

        [Fact]
        public async Task WritersAndReadersOfOneFileTakeTurns() {
            string Shared = Combine("shared.txt");
            // A thread of its own for each task, so that they really run at once.
            Task[] Tasks = Enumerable.Range(0, 24).Select(N => Task.Factory.StartNew(() => {
                // N % 4 == 3 picks 6 of the 24 tasks (3, 7, … 23) as readers. The other 18 each
                // append one line.
                if (N % 4 == 3) File.ReadAsString(Shared);
                else Assert.True(File.Write(Shared, "line" + N + "\n", true));
            }, TaskCreationOptions.LongRunning)).ToArray();
            // WaitAsync limits the wait to 30 seconds, so a lock that never frees fails the test
            // instead of hanging it.
            await Task.WhenAll(Tasks).WaitAsync(TimeSpan.FromSeconds(30));
            // Exactly 18 distinct lines means no append was lost or run together with another.
            Assert.Equal(18, System.IO.File.ReadAllLines(Shared).Distinct().Count());
        }

        [Fact]
        public void AMissingFileReadsAsEmptyOrNull() {
            Assert.Equal("", File.ReadAsString(Combine("missing.txt")));
            Assert.Null(File.ReadBytes(Combine("missing.bin")));
        }

        [Fact]
        public void AnEmptyPathOrEmptyDataThrows() {
            Assert.Throws<Exception>(() => File.Write("", "data"));
            Assert.Throws<Exception>(() => File.Write(Combine("empty.txt"), ""));
            Assert.Throws<Exception>(() => File.Write(Combine("empty.bin"), new byte[0]));
            // A path of only a space throws the same plain Exception as an empty one.
            Assert.Throws<Exception>(() => File.ReadAsString(" "));
            Assert.Throws<Exception>(() => File.ReadBytes(""));
        }
    }
}
