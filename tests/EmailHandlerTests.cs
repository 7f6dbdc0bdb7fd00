using Xunit;

namespace Email.Tests
{
    public class EmailHandlerTests
    {
        [Fact]
        public void validateEmailAddress()
        {
            Assert.True(EmailHandler.validateEmailAddress("bob@localhost"));
            Assert.False(EmailHandler.validateEmailAddress("bob.localhost"));
        }
    }
}
