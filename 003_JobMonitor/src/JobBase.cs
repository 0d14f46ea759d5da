/*
 * Provides the base for a monitored job: a name, a message and a completion state, each raising
 * PropertyChanged whenever it is set so that bound views refresh. Subclasses supply UpdateStatus,
 * which JobMonitor calls for every job in its collection from a worker thread, handing over its UI
 * dispatcher and optional status callback.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Threading;

namespace JobMonitor
{
    public abstract class JobBase : INotifyPropertyChanged
    {
        #region enums and constructors
        public enum CompletionState
        {
            Rendering,
            Error,
            Unknown,
            Complete,
            Uploading,
            Downloading,
            Canceled
        };

        /// <summary>
        /// Called off the UI thread by JobMonitor with false as updateObject, so implementations
        /// get the dispatcher for any work that must run on the UI thread.
        /// </summary>
        public abstract void UpdateStatus(object updateObject, System.Windows.Threading.Dispatcher uiDispatcher,
            Action<string> statusCallback = null);

        #endregion

        #region Standard Interface Implementation
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters below call this
        /// with no argument.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string? propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Implementation of Base Properties
        private CompletionState _completionState = CompletionState.Unknown;
        public CompletionState CurrentCompletionState
        {
            get => _completionState;
            set
            {
                // The notification is raised on every set, even when the new value equals the old
                // one.
                _completionState = value;
                NotifyPropertyChanged();
            }
        }

        private string _name = "";
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                NotifyPropertyChanged();
            }
        }

        private string _message = "";
        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                NotifyPropertyChanged();
            }
        }
        #endregion
    }
}
