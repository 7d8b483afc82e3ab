using Xunit;

namespace StarBoss.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void Job11_LoggerWritesFileCallerAndMessageToTheEnginesLog()
        {
            var log = Engine.Log(() =>
            {
                Logger.Log("hello");
                Logger.LogWarning("careful");
            });
            Assert.Contains("[LoggerTests.Job11_LoggerWritesFileCallerAndMessageToTheEnginesLog] hello", log);
            Assert.Contains("Warning: [LoggerTests.Job11_LoggerWritesFileCallerAndMessageToTheEnginesLog] careful", log);
        }
    }
}
