/*
 * Checks how Error sets its Id. It can come from a Guid, or from text in the default form or the
 * braced "B" form. An empty Guid, blank text or text that is not a Guid leaves one fixed default
 * Id instead.
 */
using System;
using Xunit;

namespace galdalio.sw.libary.system.Tests
{
    public class ErrorTests
    {
        [Fact]
        public void CarriesTheIdGivenAsGuidOrText() {
            Guid Id = Guid.NewGuid();
            Assert.Equal(Id, new Error(Id).Id);
            Assert.Equal(Id, new Error(Id.ToString()).Id);
            Error WithMessage = new Error(Id, "failed");
            Assert.Equal(Id, WithMessage.Id);
            Assert.Equal("failed", WithMessage.Message);
            Assert.Equal(Id, new Error(Id.ToString("B"), "failed").Id);
        }

        [Fact]
        public void KeepsTheDefaultIdForAnEmptyBlankOrInvalidId() {
            // Every rejected input below must end with this same Id, with or without a message.
            Guid Default = new Guid("{865655C1-DB3B-491E-AD67-E34DBC76E0C0}");
            Assert.Equal(Default, new Error(Guid.Empty).Id);
            Assert.Equal(Default, new Error(Guid.Empty, "failed").Id);
            Assert.Equal(Default, new Error(" ").Id);
            Assert.Equal(Default, new Error("not a guid", "failed").Id);
        }
    }
}
