using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// The plug-in's patches, events and handlers are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StarBoss.Tests
{
    /// <summary>
    /// Runs a class's tests in the order of their names, so that a test that kills a boss runs
    /// after those that need it.
    /// </summary>
    public class ByName : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase
        {
            return testCases.OrderBy((testCase) => testCase.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }

    public static class Engine
    {
        /// <summary>
        /// The tests' thread is the pool's and sleeps through the host's frames: with the pool at
        /// its minimum, timer callbacks would wait for a new thread.
        /// </summary>
        [ModuleInitializer]
        internal static void WidenThreadPool()
        {
            ThreadPool.SetMinThreads(8, 8);
        }

        /// <summary>
        /// What the engine's log (the console) got while the action ran.
        /// </summary>
        public static string Log(Action action)
        {
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return log.ToString();
        }
    }
}
