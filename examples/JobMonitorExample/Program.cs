/*
 * Sets up a JobMonitor on the current thread's dispatcher, adds two StepJobs and runs that
 * dispatcher's loop until it is shut down. Each call to a job's UpdateStatus moves it one state
 * further and reports it. A job that reaches Complete is removed through the dispatcher, and the
 * last removal ends the loop.
 */
using System;
using System.Windows.Threading;
using JobMonitor;

namespace JobMonitorExample
{
    /// <summary>
    /// A job that moves through the upload, render and complete states, one step each poll.
    /// </summary>
    class StepJob : JobBase
    {
        static readonly CompletionState[] Steps =
            { CompletionState.Uploading, CompletionState.Rendering, CompletionState.Complete };
        int step;

        public override void UpdateStatus(object updateObject, Dispatcher uiDispatcher, Action<string> statusCallback = null)
        {
            // The bound keeps the index inside Steps, so once Complete is reached later calls
            // leave the state at Complete.
            if (step < Steps.Length)
                CurrentCompletionState = Steps[step++];
            statusCallback?.Invoke(Name + ": " + CurrentCompletionState);
            if (CurrentCompletionState == CompletionState.Complete)
                uiDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Program.Remove(this)));
        }
    }

    static class Program
    {
        static JobMonitor.JobMonitor monitor;

        /// <summary>
        /// Runs on the UI dispatcher through BeginInvoke, so CurrentDispatcher here is the one Main
        /// runs.
        /// </summary>
        internal static void Remove(JobBase job)
        {
            monitor.Jobs.Remove(job);
            // Shutting down ends Dispatcher.Run in Main, which then prints its closing line.
            if (monitor.Jobs.Count == 0)
                Dispatcher.CurrentDispatcher.InvokeShutdown();
        }

        static void Main()
        {
            monitor = new JobMonitor.JobMonitor(Console.WriteLine, 500);
            monitor.UIDispatcher = Dispatcher.CurrentDispatcher;
            monitor.Jobs.Add(new StepJob { Name = "Render 1" });
            monitor.Jobs.Add(new StepJob { Name = "Render 2" });
            Dispatcher.Run();
            Console.WriteLine("All jobs complete; polling stopped.");
        }
    }
}
