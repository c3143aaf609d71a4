/*
 * Checks that Serialization turns an object into JSON and back through its sync and async calls.
 * Typed reads return the class, and untyped reads return a Newtonsoft JObject.
 */
using System.Threading.Tasks;
using galdalio.sw.libary.system.runtime;
using Newtonsoft.Json.Linq;
using Xunit;

namespace galdalio.sw.libary.system.Tests
{
    public class SerializationTests
    {
        public class Item { public string Name { get; set; } public int Count { get; set; } }

        [Fact]
        public async Task TurnsAnObjectIntoJsonAndBack() {
            Item Data = new Item { Name = "pen", Count = 3 };
            string Json = Serialization.SerializeObject(Data);
            // The exact text expected means compact output with properties in declaration order
            // and no spaces.
            Assert.Equal("{\"Name\":\"pen\",\"Count\":3}", Json);
            Assert.Equal(Json, await Serialization.SerializeObjectAsync(Data));

            Assert.Equal("pen", Serialization.DeserializeObject<Item>(Json).Name);
            Assert.Equal(3, (await Serialization.DeserializeObjectAsync<Item>(Json)).Count);
            // Without a type argument the result is a JObject, read by property name.
            Assert.Equal("pen", (string)Assert.IsType<JObject>(Serialization.DeserializeObject(Json))["Name"]);
            Assert.Equal(3, (int)Assert.IsType<JObject>(await Serialization.DeserializeObjectAsync(Json))["Count"]);
        }
    }
}
