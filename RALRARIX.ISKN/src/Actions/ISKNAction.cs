using RALRARIX.ISKN.Parameters;
using RALRARIX.Pro.Components.Actions;
using System;
using System.Threading.Tasks;

namespace RALRARIX.ISKN.Actions
{
    /// <summary>
    /// ISKN executable action (import, export...).
    /// </summary>
    public partial class ISKNAction : BaseAction
    {
        /// <summary>
        /// Gets the configuration file.
        /// </summary>
        protected ISKNParameters Config { get; set; }

        /// <summary>
        /// Gets the start time.
        /// </summary>
        protected DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets a path to the FileGDB.
        /// </summary>
        protected string WorkspacePath { get; set; }

        /// <inheritdoc />
        public override ActionStatus Status
        {
            get
            {
                return base.Status;
            }

            protected set
            {
                // Setting the status also raises change notices for the three derived flags so
                // bound views update together.
                base.Status = value;

                OnPropertyChanged(nameof(IsFinished));
                OnPropertyChanged(nameof(IsRunning));
                OnPropertyChanged(nameof(IsFailed));
            }
        }

        /// <summary>
        /// Gets is the action finished, cancelled or failed.
        /// </summary>
        public bool IsFinished => Status == ActionStatus.Failed || Status == ActionStatus.Finished;

        /// <summary>
        /// Gets is the action failed.
        /// </summary>
        public bool IsFailed => Status == ActionStatus.Failed;

        /// <summary>
        /// Gets is the action running.
        /// </summary>
        public bool IsRunning => Status == ActionStatus.Running;

        /// <summary>
        /// Initializes the new instance of the <see cref="ISKNAction"/> class.
        /// </summary>
        /// <param name="workspacePath">Path to the FileGDB</param>
        /// <param name="config">Configuration file</param>
        public ISKNAction(string workspacePath, ISKNParameters config)
        {
            WorkspacePath = workspacePath;
            Config = config;
        }

        #region Background Execution

        /// <summary>
        /// Starts execution of the action asynchronously.
        /// </summary>
        /// <returns><see cref="Task"/> representing the asynchronous operation.</returns>
        public virtual async Task StartBackgroundAsync()
        {
            // Status moves Running to Finished only if the inner run completes; any exception sets
            // Failed and is rethrown to the caller.
            try
            {
                Status = ActionStatus.Running;
                await StartInternalBackgroundAsync();
                Status = ActionStatus.Finished;
            }
            catch (Exception)
            {
                Status = ActionStatus.Failed;
                throw;
            }
        }

        /// <summary>
        /// Starts the action in a background thread.
        /// </summary>
        protected async virtual Task StartInternalBackgroundAsync()
        {
            throw new NotSupportedException();
        }

        #endregion Background Execution
        
        #region Action Skip

        /// <summary>
        /// Skips execution of an action.
        /// </summary>
        public void SkipAction()
        {
            // Skipping only changes the status; it does not stop a run that is already in
            // progress.
            Status = ActionStatus.Skipped;
        }

        #endregion Action Skip
    }
}
