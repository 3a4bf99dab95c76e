namespace RALRARIX.Pro.Components.Actions
{
    /// <summary>
    /// Defines the satus of an action.
    /// </summary>
    public enum ActionStatus
    {
        /// <summary>
        /// Default value, so a new action reports InQueue until started.
        /// </summary>
        InQueue,
        Running,
        Finished,
        Failed,
        Skipped
    }
}
