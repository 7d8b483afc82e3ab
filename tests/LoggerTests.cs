/*
 * Checks that Logger.Log and Logger.LogWarning output, captured from the console by Engine.Log,
 * carries the caller's location, and that warnings also start with "Warning:".
 */
using Xunit;

namespace StarBoss.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void LoggerWritesFileCallerAndMessageToTheEnginesLog()
        {
            var log = Engine.Log(() =>
            {
                Logger.Log("hello");
                Logger.LogWarning("careful");
            });
            // The bracketed prefix repeats this test's own method name, so renaming the test means
            // updating both expected strings.
            Assert.Contains("[LoggerTests.LoggerWritesFileCallerAndMessageToTheEnginesLog] hello", log);
            Assert.Contains("Warning: [LoggerTests.LoggerWritesFileCallerAndMessageToTheEnginesLog] careful", log);
        }
    }
}
