/*
 * Checks that a monitor polls each job in its list again and again. A background thread captures
 * its dispatcher, builds a monitor holding two counting jobs plus a second monitor whose list is
 * filled and then cleared, signals readiness and runs the dispatcher loop. The test thread waits
 * until both jobs have been polled at least three times, asserts, then shuts the loop down.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;
using JobMonitor;
using Xunit;
using Monitor = JobMonitor.JobMonitor;

namespace Tests
{
    public class JobMonitorTests
    {
        class CountingJob : JobBase
        {
            public int Polls;

            public override void UpdateStatus(object updateObject, Dispatcher uiDispatcher, Action<string> statusCallback = null)
            {
                // The count rises on the dispatcher thread while the test thread reads it, hence
                // the atomic increment.
                Interlocked.Increment(ref Polls);
            }
        }

        /// <summary>
        /// Checks the condition every 20 ms and gives up silently after 20 seconds, leaving the
        /// assert that follows to report the failure.
        /// </summary>
        static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(20))
                Thread.Sleep(20);
        }

        [Fact]
        public void PollsEveryListedJobOnItsTimer()
        {
            var first = new CountingJob();
            var second = new CountingJob();
            Monitor monitor = null;
            Dispatcher dispatcher = null;
            var ready = new ManualResetEventSlim();
            // The monitor's timer ticks on the dispatcher of the thread that first uses it.
            var thread = new Thread(() =>
            {
                dispatcher = Dispatcher.CurrentDispatcher;
                monitor = new Monitor(null, 50);
                monitor.Jobs.Add(first);
                monitor.Jobs.Add(second);
                // A second monitor whose list empties leaves the first one polling.
                var other = new Monitor(null, 50);
                other.Jobs.Add(new CountingJob());
                other.Jobs.Clear();
                ready.Set();
                Dispatcher.Run();
            });
            // A background thread cannot keep the test process alive if the dispatcher loop never
            // ends.
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();

            WaitFor(() => first.Polls >= 3 && second.Polls >= 3);
            Assert.True(first.Polls >= 3 && second.Polls >= 3);
            // Queued through the dispatcher so the shutdown runs on its own thread.
            dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => dispatcher.InvokeShutdown()));
        }
    }
}
