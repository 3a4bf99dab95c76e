using RALRARIX.Pro.Components.MVVM;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;

namespace RALRARIX.Pro.Components.Protocols
{
    /// <summary>
    /// The messages of one action, with the totals of rows inserted, updated and deleted and of
    /// errors, summed from its <see cref="SummaryProtocolItem"/>s.
    /// </summary>
    public class Protocol : ObservableObject
    {
        private string _actionTitle = string.Empty;
        private int _totalInsertedCount;
        private int _totalUpdatedCount;
        private int _totalDeletedCount;
        private int _totalErrorCount;

        /// <summary>
        /// Gets or sets the title of the action the protocol belongs to.
        /// </summary>
        public string ActionTitle
        {
            get { return _actionTitle; }
            set
            {
                _actionTitle = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the messages in the order they were added.
        /// </summary>
        public ObservableCollection<ProtocolItem> Items { get; private set; }

        public int TotalInsertedCount
        {
            get { return _totalInsertedCount; }
            set
            {
                _totalInsertedCount = value;
                OnPropertyChanged();
            }
        }

        public int TotalUpdatedCount
        {
            get { return _totalUpdatedCount; }
            set
            {
                _totalUpdatedCount = value;
                OnPropertyChanged();
            }
        }

        public int TotalDeletedCount
        {
            get { return _totalDeletedCount; }
            set
            {
                _totalDeletedCount = value;
                OnPropertyChanged();
            }
        }

        public int TotalErrorCount
        {
            get { return _totalErrorCount; }
            set
            {
                _totalErrorCount = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Creates a new instance of the Protocol class.
        /// </summary>
        public Protocol()
        {
            Items = new ObservableCollection<ProtocolItem>();
        }

        /// <summary>
        /// Appends the item; the counts of a <see cref="SummaryProtocolItem"/> are added to the totals.
        /// </summary>
        public void AddItem(ProtocolItem item)
        {
            Items.Add(item);

            var summary = item as SummaryProtocolItem;
            if (summary != null)
            {
                TotalInsertedCount += summary.InsertedCount;
                TotalUpdatedCount += summary.UpdatedCount;
                TotalDeletedCount += summary.DeletedCount;
                TotalErrorCount += summary.ErrorCount;
            }
        }

        /// <summary>
        /// Appends the protocol to a text file (UTF-8): the action title, one line per message (with
        /// the exception after it) and an empty line, so several protocols can share one file.
        /// </summary>
        public void Save(string path)
        {
            var text = new StringBuilder();
            text.AppendLine(ActionTitle);
            foreach (var item in Items)
            {
                text.AppendLine(item.ToString());
            }
            text.AppendLine();

            File.AppendAllText(path, text.ToString(), Encoding.UTF8);
        }
    }
}
