/*
 * Tests Protocol: AddItem adds the counts of each SummaryProtocolItem to the totals and raises
 * change notifications for them. Plain ProtocolItems add nothing to the totals. Save appends each
 * protocol to the file, so several protocols can share one file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RALRARIX.Pro.Components.Protocols;
using Xunit;

namespace RALRARIX.Tests.Components
{
    /// <summary>Protocol totals from the tables' summaries, and saving protocols as text.</summary>
    public class ProtocolTests
    {
        [Fact]
        public void AddItem_AddsTheCountsOfSummaryItemsToTheTotals_AndNotifiesThem()
        {
            var protocol = new Protocol();
            var changed = new List<string>();
            protocol.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // A plain item counts in Items but adds nothing to any total.
            protocol.AddItem(new ProtocolItem("start"));
            // The counts after the table name are inserted, updated, deleted and errors, and the
            // trailing ones may be omitted. Inserted is 10 + 0 + 5 = 15, updated 2, deleted 1 + 4
            // = 5 and errors 3.
            protocol.AddItem(new SummaryProtocolItem("PAR done", ProtocolItemSeverity.Information, "PAR", 10, 2, 1, 3));
            protocol.AddItem(new SummaryProtocolItem("BUD done", ProtocolItemSeverity.Information, "BUD", 0, 0, 4));
            protocol.AddItem(new SummaryProtocolItem("OPSUB merged", ProtocolItemSeverity.Information, "OPSUB", 5));

            Assert.Equal(4, protocol.Items.Count);
            Assert.Equal((15, 2, 5, 3), (protocol.TotalInsertedCount, protocol.TotalUpdatedCount, protocol.TotalDeletedCount, protocol.TotalErrorCount));
            Assert.Contains(nameof(Protocol.TotalInsertedCount), changed);
            Assert.Contains(nameof(Protocol.TotalDeletedCount), changed);
        }

        [Fact]
        public void Save_AppendsTitleAndOneLinePerItem_SoSeveralProtocolsShareOneFile()
        {
            var import = new Protocol { ActionTitle = "Import" };
            import.AddItem(new ProtocolItem("Importing PAR"));
            import.AddItem(new ProtocolItem("Row 12 rejected", ProtocolItemSeverity.Error, new FormatException("bad date")));
            var vectorize = new Protocol { ActionTitle = "Vectorize" };
            vectorize.AddItem(new ProtocolItem("No lines for 7", ProtocolItemSeverity.Warning));
            // A new GUID in the name keeps concurrent runs from sharing a file.
            string file = Path.Combine(Path.GetTempPath(), "protocol-" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                import.Save(file);
                // The second save appends to the file instead of overwriting it.
                vectorize.Save(file);

                var lines = File.ReadAllLines(file);
                // Each protocol is written as its title and then one "Severity: message" line per
                // item. An item's exception follows as "Type: message", and a blank line ends the
                // protocol.
                Assert.Equal(new[] { "Import", "Information: Importing PAR", "Error: Row 12 rejected", "System.FormatException: bad date", "",
                                     "Vectorize", "Warning: No lines for 7", "" }, lines);
            }
            finally { File.Delete(file); }
        }
    }
}
