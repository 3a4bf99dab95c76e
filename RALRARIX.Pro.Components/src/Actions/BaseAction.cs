using RALRARIX.Pro.Components.MVVM;
using RALRARIX.Pro.Components.Protocols;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RALRARIX.Pro.Components.Actions
{
    /// <summary>
    /// Base implementation of the <see cref="IAction"/> interface.
    /// </summary>
    public class BaseAction : ObservableObject, IAction
    {
        private IProgress<ActionProgress> statusProgress;
        private string _title = string.Empty;
        private Protocol _protocol;
        private int _progressValue;
        private int _progressMaxValue = 100;
        private string _progressMessage = string.Empty;
        private string _subActionName = string.Empty;
        private int _subProgressValue;
        private int _subProgressMaxValue = 100;
        private ActionStatus _status;

        /// <summary>
        /// Cancel signals this source; derived actions must observe it themselves, since nothing
        /// here checks it.
        /// </summary>
        protected CancellationTokenSource Token { get; set; }

        /// <summary>
        /// Gets or sets the title of the action.
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            protected set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Gets the protocol with all messages of the action.
        /// </summary>
        public Protocol Protocol
        {
            get
            {
                return _protocol;
            }
            private set
            {
                _protocol = value;
                OnPropertyChanged(nameof(Protocol));
            }
        }

        /// <summary>
        /// Gets the overall progress value ranging from zero to <see cref="ProgressMaxValue"/>
        /// </summary>
        public int ProgressValue
        {
            get
            {
                return _progressValue;
            }
            private set
            {
                _progressValue = value;
                OnPropertyChanged(nameof(ProgressValue));
            }
        }

        /// <summary>
        /// Gets the maximum progress value.
        /// </summary>
        public int ProgressMaxValue
        {
            get
            {
                return _progressMaxValue;
            }
            private set
            {
                _progressMaxValue = value;
                OnPropertyChanged(nameof(ProgressMaxValue));
            }
        }

        /// <summary>
        /// Gets the title of the actual running sub action.
        /// </summary>
        public string ProgressMessage
        {
            get
            {
                return _progressMessage;
            }
            private set
            {
                _progressMessage = value;
                OnPropertyChanged(nameof(ProgressMessage));
            }
        }

        /// <summary>
        /// Gets the title of the actual running sub action.
        /// </summary>
        public string SubActionName
        {
            get
            {
                return _subActionName;
            }
            private set
            {
                _subActionName = value;
                OnPropertyChanged(nameof(SubActionName));
            }
        }

        /// <summary>
        /// Gets the maximum progress value of the actual running sub action.
        /// </summary>
        public int SubProgressMaxValue
        {
            get
            {
                return _subProgressMaxValue;
            }
            private set
            {
                _subProgressMaxValue = value;
                OnPropertyChanged(nameof(SubProgressMaxValue));
            }
        }

        /// <summary>
        /// Gets the progress value of the current running sub action ranging from zero to <see cref="SubProgressMaxValue"/>
        /// </summary>
        public int SubProgressValue
        {
            get
            {
                return _subProgressValue;
            }
            private set
            {
                _subProgressValue = value;
                OnPropertyChanged(nameof(SubProgressValue));
            }
        }

        /// <summary>
        /// Gets the current status of the action.
        /// </summary>
        public virtual ActionStatus Status
        {
            get
            {
                return _status;
            }
            protected set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        /// <summary>
        /// Creates a new instance of the BaseAction class.
        /// </summary>
        public BaseAction()
        {
            // Each action owns one protocol for its whole lifetime; Protocol has a private setter.
            Protocol = new Protocol();
            Token = new CancellationTokenSource();
        }

        /// <summary>
        /// Cancels the current running operation.
        /// </summary>
        public virtual void Cancel()
        {
            Token.Cancel();
        }

        /// <summary>
        /// Starts the action.
        /// Raises the <see cref="INotifyPropertyChanged.PropertyChanged"/> event on property changes.
        /// </summary>
        /// <returns></returns>
        public async Task StartAsync()
        {
            try
            {
                // Status moves Running then Finished, or Failed with the exception rethrown, so
                // callers still see the error.
                Status = ActionStatus.Running;
                await StartInternalAsync();
                Status = ActionStatus.Finished;
            }
            catch (Exception)
            {
                Status = ActionStatus.Failed;
                throw;
            }
        }

        /// <summary>
        /// Starts the action synchronously.
        /// Reports action status changes through the provided progress.
        /// </summary>
        public void Start(IProgress<ActionProgress> progress)
        {
            try
            {
                // Stored only for the duration of Start so Report can forward events; cleared in
                // finally so later reports are not forwarded.
                statusProgress = progress;
                Status = ActionStatus.Running;
                StartInternal();
                Status = ActionStatus.Finished;
            }
            catch (Exception)
            {
                Status = ActionStatus.Failed;
                throw;
            }
            finally
            {
                statusProgress = null;
            }
        }

        /// <summary>
        /// Starts the action.
        /// This method is expected to be called in a background thread.
        /// </summary>
        protected virtual void StartInternal()
        {
            // Derived actions override whichever of StartInternal or StartInternalAsync their
            // entry point uses; the other throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Starts the action.
        /// This method is expected to be called in a background thread.
        /// </summary>
        protected async virtual Task StartInternalAsync()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reports an information/warning/error and adds it to the protocol.
        /// </summary>
        /// <param name="message">The message.</param>
        protected void Report(string message, ProtocolItemSeverity severity = ProtocolItemSeverity.Information, Exception e = null)
        {
            if (e == null)
            {
                Report(new ActionProgress(protocolItem: new ProtocolItem(message, severity)));
            }
            else
            {
                Report(new ActionProgress(protocolItem: new ProtocolItem(message, severity, e)));
            }
        }

        /// <summary>
        /// Only one kind of update is applied per call, in this priority: protocol item, Value,
        /// MaxValue, SubActionName, SubValue, SubMaxValue. Other fields set on the same instance
        /// are ignored.
        /// </summary>
        protected void Report(ActionProgress actionProgress)
        {
            // Update action properties:

            if (actionProgress.ProtocolItem != null)
            {
                ProgressMessage = actionProgress.ProtocolItem.Message;
                Protocol.AddItem(actionProgress.ProtocolItem);
            }
            else
            {
                // Update main progress:
                if (actionProgress.Value != null)
                {
                    // Zero resets the bar; any other value is added as an increment, not set as an
                    // absolute position.
                    if (actionProgress.Value == 0)
                    {
                        ProgressValue = 0;
                    }
                    else
                    {
                        ProgressValue += actionProgress.Value.Value;
                    }
                }

                else if (actionProgress.MaxValue != null)
                {
                    ProgressMaxValue = actionProgress.MaxValue.Value;
                }

                // Update sub progress:
                else if (actionProgress.SubActionName != null)
                {
                    SubActionName = actionProgress.SubActionName;
                }

                else if (actionProgress.SubValue != null)
                {
                    if (actionProgress.SubValue == 0)
                    {
                        SubProgressValue = 0;
                    }
                    else
                    {
                        // SubValue is also an increment; zero resets the sub progress.
                        SubProgressValue += actionProgress.SubValue.Value;

                        // The sub progress is turned into a percentage and applied as an increment
                        // to the main value. Example: sub 30 of 60 gives 50; with ProgressValue
                        // 120, 120 % 100 is 20, so 30 is added to reach 150.
                        var progress = (int)Math.Round((double)this.SubProgressValue / (double)this.SubProgressMaxValue * 100);
                        // A result of zero, or one the main value already holds, is skipped, since
                        // a Value of zero would reset the main progress instead of adding nothing.
                        if (progress > 0 && progress != this.ProgressValue % 100)
                        {
                            // This nested call is forwarded to statusProgress too, so listeners
                            // receive the derived main update before the sub update that caused
                            // it.
                            this.Report(
                                new ActionProgress(
                                    value: (progress - (this.ProgressValue % 100))));
                        }
                    }
                }

                else if (actionProgress.SubMaxValue != null)
                {
                    SubProgressMaxValue = actionProgress.SubMaxValue.Value;
                }
            }

            // Forward progress event
            if (statusProgress != null)
            {
                statusProgress.Report(actionProgress);
            }
        }
    }
}
