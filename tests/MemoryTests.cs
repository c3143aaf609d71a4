/*
 * Checks the shared Memory.Keys cache. It holds one object per type, and a second Add replaces the
 * first. Get returns the same instance, or null for a type never added.
 */
using galdalio.sw.libary.system.extensions.caching;
using Xunit;

namespace galdalio.sw.libary.system.Tests
{
    public class MemoryTests
    {
        public class Cached { public string Name { get; set; } }

        /// <summary>
        /// Memory.Keys is static and shared, so a type that no test adds keeps the null check
        /// independent of test order.
        /// </summary>
        public class NeverCached { }

        [Fact]
        public void AddStoresOneObjectPerTypeAndGetReturnsIt() {
            Cached First = new Cached { Name = "first" };
            Cached Second = new Cached { Name = "second" };
            Assert.True(Memory.Keys.Add(First));
            Assert.Same(First, Memory.Keys.Get<Cached>());
            Assert.True(Memory.Keys.Add(Second));
            Assert.Same(Second, Memory.Keys.Get<Cached>());
            // The tolerance is 64 × 1024 × 1024 = 67,108,864 bytes around the process working set.
            Assert.Equal(System.Diagnostics.Process.GetCurrentProcess().WorkingSet64, Memory.Keys.PhysicalMemoryAllocation(), 64L * 1024 * 1024);
        }

        [Fact]
        public void GetReturnsNullWhenNothingWasStored() {
            Assert.Null(Memory.Keys.Get<NeverCached>());
        }
    }
}
