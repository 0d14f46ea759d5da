/*
 * Polls a collection of jobs on a timer and asks each job to refresh its status. A DispatcherTimer
 * runs only while the collection is non-empty. Each tick starts a worker thread that holds a
 * static lock while it calls UpdateStatus on every job. A Querying flag makes ticks that arrive
 * during a running pass return without doing anything. Callers assign UIDispatcher themselves,
 * since the constructor leaves it unset and it is passed on to every job.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using System.Threading;
using System.Collections.Specialized;

namespace JobMonitor
{
    /// <summary>
    /// The JobMonitor object serves as the datacontext for the XAML dependency properties
    /// We wanted to use a model/view/controller type structure here but .Net dependency properties don't work that way
    /// </summary>
    public class JobMonitor : INotifyPropertyChanged
    {
        #region Standard Interface Implementation
        public event PropertyChangedEventHandler? PropertyChanged;
        public void NotifyPropertyChanged([CallerMemberName] string? propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Pass Through Properties
        private ObservableCollection<JobBase> _jobs = new ObservableCollection<JobBase>();
        public ObservableCollection<JobBase> Jobs
        {
            get => _jobs;
            set
            {
                // Moving the CollectionChanged handler keeps the timer tracking whichever
                // collection is current; the timer is not started or stopped here, only on that
                // collection's next change.
                if (_jobs != value)
                {
                    _jobs.CollectionChanged -= Jobs_CollectionChanged;
                    _jobs = value;
                    _jobs.CollectionChanged += Jobs_CollectionChanged;
                    NotifyPropertyChanged();
                }
            }
        }
        #endregion

        #region Properties
        public double PollInterval { get; set; }
        /// <summary>
        /// Public field passed unchanged to each job's UpdateStatus.
        /// </summary>
        public Dispatcher UIDispatcher;
        public Action<string>? StatusCallback { get; set; }
        /// <summary>
        /// Set when a tick starts a pass and cleared in the worker's finally block, so at most one
        /// pass per monitor is under way.
        /// </summary>
        protected bool Querying { get; set; }
        #endregion

        #region Thread refresh
        // create timer for checking on status of jobs
        DispatcherTimer timer = new DispatcherTimer();

        // mutex for updating the jobMonitor collection
        private static readonly object MutEx = new object();
        #endregion

        #region constructors
        public JobMonitor(Action<string>? statusCallback = null, double pollInterval = 2000)
        {
            // PollInterval only records the value; the timer interval is read from pollInterval
            // once here (default 2000 ms, a tick every two seconds), so later changes to
            // PollInterval leave the timer as it is.
            PollInterval = pollInterval;
            StatusCallback = statusCallback;
            // Each monitor has its own timer, at its own interval.
            timer.Interval = TimeSpan.FromMilliseconds(pollInterval);
            timer.Tick += UpdateJobs;

            Jobs.CollectionChanged += Jobs_CollectionChanged;
        }
        #endregion

        #region listener events
        private void Jobs_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Adding the first job starts polling; removing the last job or clearing the
            // collection stops it.
            if (Jobs.Count > 0 && !timer.IsEnabled)
            {
                timer.Start();
            }
            if (Jobs.Count == 0 && timer.IsEnabled)
            {
                timer.Stop();
            }
        }
        #endregion
        #region timer events
        // method to update each job in the queue progress if possible.
        public void UpdateJobs(object? sender, EventArgs e)
        {
            
            if (Jobs.Count > 0)
            {
                if (!Querying)
                {
                    Querying = true;
                }
                else
                {
                    // A tick that arrives while the previous pass is still running is skipped
                    // rather than queued.
                    return;
                }


                // make a new thread and update jobs
                Thread updateThread = new Thread(
                    () =>
                    {
                        // MutEx is static, so passes from every JobMonitor instance run one after
                        // another, not at the same time.
                        lock (MutEx)
                        {
                            // Any exception ends the pass silently, and the jobs after the failing
                            // one wait for the next tick.
                            try
                            {
                                foreach (var job in Jobs)
                                {
                                    job.UpdateStatus(false, UIDispatcher, StatusCallback);
                                }
                            }
                            catch { }
                            finally
                            {
                                // Clearing the flag here lets the next tick start a new pass even
                                // after an exception.
                                Querying = false;
                            }
                        }                        
                    });

                // start it
                updateThread.Start();
            }
        }
        #endregion
    }
}
