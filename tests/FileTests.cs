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
            Assert.True(File.Write(Text, "ab\n"));
            Assert.True(await File.WriteAsync(Text, "cd", true));
            Assert.Equal("abcd", File.ReadAsString(Text));
            Assert.Equal("abcd", await File.ReadStringAsync(Text));

            string Bytes = Combine("data.bin");
            Assert.True(await File.WriteAsync(Bytes, new byte[] { 1, 2 }));
            Assert.True(File.Write(Bytes, new byte[] { 3 }, true));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadBytes(Bytes));
            Assert.Equal(new byte[] { 1, 2, 3 }, await File.ReadBytesAsync(Bytes));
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
            Assert.Throws<Exception>(() => File.ReadAsString(" "));
            Assert.Throws<Exception>(() => File.ReadBytes(""));
        }
    }
}
