using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Xunit;

// The plug-in's patches, events and handlers are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StarBoss.Tests
{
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
