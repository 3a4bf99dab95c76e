using RALRARIX.Pro.Components.Protocols;
using System;
using System.Threading.Tasks;

namespace RALRARIX.Pro.Components.Actions
{
    /// <summary>
    /// Defines an action.
    /// </summary>
    public interface IAction
    {
        /// <summary>
        /// Gets the protocol with all messages of the action.
        /// </summary>
        Protocol Protocol { get; }

        /// <summary>
        /// Gets the overall progress value ranging from zero to <see cref="ProgressMaxValue"/>
        /// </summary>
        int ProgressValue { get; }

        /// <summary>
        /// Gets the maximum progress value.
        /// </summary>
        int ProgressMaxValue { get; }

        /// <summary>
        /// Gets the title of the actual running sub action.
        /// </summary>
        string ProgressMessage { get; }

        /// <summary>
        /// Gets the title of the actual running sub action.
        /// </summary>
        string SubActionName { get; }

        /// <summary>
        /// Gets the progress value of the current running sub action ranging from zero to <see cref="SubProgressMaxValue"/>
        /// </summary>
        int SubProgressValue { get; }

        /// <summary>
        /// Gets the maximum progress value of the actual running sub action.
        /// </summary>
        int SubProgressMaxValue { get; }

        /// <summary>
        /// Gets the current status of the action.
        /// </summary>
        ActionStatus Status { get; }

        /// <summary>
        /// Gets the title of the action.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Starts the action.
        /// Raises the <see cref="INotifyPropertyChanged.PropertyChanged"/> event on property changes.
        /// </summary>
        /// <returns></returns>
        Task StartAsync();

        /// <summary>
        /// Starts the action synchronously.
        /// Reports action status changes through the provided progress.
        /// </summary>
        void Start(IProgress<ActionProgress> progress);

        /// <summary>
        /// Cancels the current running operation.
        /// </summary>
        void Cancel();
    }
}
