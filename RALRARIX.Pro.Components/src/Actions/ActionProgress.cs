using RALRARIX.Pro.Components.Protocols;

namespace RALRARIX.Pro.Components.Actions
{
    /// <summary>
    /// Carries a single progress update; set one field per instance because BaseAction.Report
    /// applies only the first non-null field in its priority order.
    /// </summary>
    public class ActionProgress
    {
        /// <summary>
        /// Gets the protocol item if available.
        /// </summary>
        public ProtocolItem ProtocolItem;

        /// <summary>
        /// Gets the main actions current progress value.
        /// </summary>
        public int? Value;

        /// <summary>
        /// Gets the main actions max progress value.
        /// </summary>
        public int? MaxValue;

        /// <summary>
        /// Gets the sub actions name.
        /// </summary>
        public string SubActionName;

        /// <summary>
        /// Gets the sub actions current progress value.
        /// </summary>
        public int? SubValue;

        /// <summary>
        /// Gets the sub actions maximum progress value.
        /// </summary>
        public int? SubMaxValue;

        /// <summary>
        /// Value and SubValue are increments and zero means reset, not an absolute position.
        /// </summary>
        public ActionProgress(ProtocolItem protocolItem = null, int? value = null, int? maxValue = null, string subActionName = null, int? subValue = null, int? subMaxValue = null)
        {
            this.ProtocolItem = protocolItem;
            this.Value = value;
            this.MaxValue = maxValue;
            this.SubActionName = subActionName;
            this.SubValue = subValue;
            this.SubMaxValue = subMaxValue;
        }
    }
}
