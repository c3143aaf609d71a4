/*
 * Checks that Entity saves an object to a file and loads it back, through both the sync and async
 * calls. With no path, the file is the type name in lower case plus ".ajson", in the current
 * directory. With a path, the file goes exactly there. It also checks that writing a null entity
 * throws, and that reading a missing file returns null.
 */
using System;
using System.Threading.Tasks;
using galdalio.sw.libary.system.io;
using Xunit;

namespace galdalio.sw.libary.system.Tests
{
    public class EntityTests : FolderTest
    {
        public class OrderItem { public string Name { get; set; } public int Count { get; set; } }

        [Fact]
        public async Task SavesAndLoadsUnderTheTypeNameOrAGivenPath() {
            // The default file lands in the current directory, not in the test's own folder, so
            // only the finally block below removes it.
            string Default = System.IO.Path.Combine(Environment.CurrentDirectory, "orderitem.ajson");
            try {
                Assert.True(Entity.Write(new OrderItem { Name = "pen", Count = 3 }));
                Assert.True(System.IO.File.Exists(Default));
                Assert.Equal("pen", Entity.Read<OrderItem>().Name);
                Assert.Equal(3, (await Entity.ReadAsync<OrderItem>()).Count);
            }
            finally {
                System.IO.File.Delete(Default);
            }

            string Given = Combine("given.json");
            Assert.True(await Entity.WriteAsync(new OrderItem { Name = "cup", Count = 2 }, Given));
            Assert.Equal("cup", Entity.Read<OrderItem>(Given).Name);
            // The path is passed once by name and once by position, so that both ways of calling
            // are covered.
            Assert.Equal(2, (await Entity.ReadAsync<OrderItem>(Path: Given)).Count);
            Assert.Equal(2, (await Entity.ReadAsync<OrderItem>(Given)).Count);
        }

        [Fact]
        public async Task ANullEntityThrowsAndAMissingFileLoadsAsNull() {
            // Assert.Throws matches the exact type, so both writes must throw a plain Exception
            // and not a subclass such as ArgumentNullException.
            Assert.Throws<Exception>(() => Entity.Write<OrderItem>(null));
            await Assert.ThrowsAsync<Exception>(() => Entity.WriteAsync<OrderItem>(null));
            Assert.Null(Entity.Read<OrderItem>(Combine("missing.ajson")));
        }
    }
}
