// ISKN View (RALRARIX.ISKNView) in the ArcMap stand-in: its jobs through the view's own classes, on a
// geodatabase the tests build (IsknViewData). Runs under Xvfb (WinForms).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using RALRARIX.ISKNView;
using Stubs.ArcMap;
using Stubs.Gdb;
using Xunit;
using static RALRARIX.Tests.Net48.View.IsknViewData;

namespace RALRARIX.Tests.Net48.View
{
    /// <summary>
    /// Class fixture that builds two geodatabases once for every test in IsknViewTests, both inside
    /// one temp folder. Create comes from IsknViewData through the static using.
    /// </summary>
    public sealed class IsknViewFixture : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each fixture gets a folder of its
        /// own.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "isknview_" + Guid.NewGuid().ToString("N"));
        public readonly string Gdb1, Gdb2;

        public IsknViewFixture()
        {
            Directory.CreateDirectory(Dir);
            Gdb1 = Create(Dir, "iskn1");
            // The settings test switches to Gdb2 and then expects "Dolní Ves" in KUTextBox instead
            // of Gdb1's "Horní Ves".
            Gdb2 = Create(Dir, "iskn2", "Dolní Ves");
        }

        public void Dispose()
        {
            // The geodatabases are deleted before their folder. Only IO and access errors are
            // swallowed, so a locked leftover file does not fail the run; any other exception
            // still propagates.
            try { GdbDatabase.Delete(Gdb1); GdbDatabase.Delete(Gdb2); Directory.Delete(Dir, true); } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { }
        }
    }

    /// <summary>
    /// One fixture is shared by every test here. Tests that write files, such as empty.gdb, put
    /// them in the fixture's Dir so they are removed with it.
    /// </summary>
    public class IsknViewTests : IClassFixture<IsknViewFixture>
    {
        private readonly IsknViewFixture _data;

        public IsknViewTests(IsknViewFixture data) { _data = data; }

        /// <summary>Runs the body on its own STA thread, as WinForms code runs in ArcMap.</summary>
        private static void Sta(Action body)
        {
            // The body's exception is caught on the worker thread and rethrown on the test thread;
            // otherwise it would never reach xUnit.
            Exception error = null;
            var t = new Thread(() => { try { body(); } catch (Exception e) { error = e; } });
            // WinForms controls need a single-threaded apartment.
            t.SetApartmentState(ApartmentState.STA);
            // As a background thread, a body still hanging after the timeout does not keep the
            // test process alive.
            t.IsBackground = true;
            t.Start();
            if (!t.Join(TimeSpan.FromSeconds(60))) throw new TimeoutException("The WinForms body did not finish within 60 s.");
            // The original exception is kept as InnerException so its stack trace is not lost.
            if (error != null) throw new Exception(error.Message, error);
        }

        /// <summary>Opens the geodatabase in the ArcMap stand-in, runs the body with the ISKN View tool, closes the windows.</summary>
        /// <summary>A message box the view shows (its errors go there) is closed and fails the test.</summary>
        private static void InArcMap(string gdb, Action<ArcMapHost, TIdentifyTool> body) => Sta(() =>
        {
            // Title and text of every message box the watchdog closes.
            var boxes = new List<string>();
            // A WinForms timer ticks only while this thread pumps messages, for example inside a
            // modal dialog or message box. That is the moment a box has to be closed from here.
            var watchdog = new System.Windows.Forms.Timer { Interval = 200 };
            watchdog.Tick += (s, e) =>
            {
                // Boxes are matched by a type name containing "MessageBox". ToList takes a
                // snapshot because Close changes OpenForms during the loop.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    // The box text is read from a private field by reflection. If the field is
                    // absent, ?. yields null and only the title is recorded.
                    boxes.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(box));
                    box.Close();
                }
            };
            watchdog.Start();
            var host = new ArcMapHost(gdb);
            // Single throws unless the host has exactly one TIdentifyTool. If the body fails after
            // a box was shown, the box texts become the message and the original failure becomes
            // the inner exception.
            try { body(host, host.Commands.OfType<TIdentifyTool>().Single()); }
            catch (Exception e) when (boxes.Count > 0) { throw new Exception(string.Join("\n", boxes), e); }
            finally
            {
                watchdog.Dispose();
                // Every open form is disposed, the identify form included, so no window outlives
                // the test.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
                host.Window.Dispose();
            }
            // Even a body that passed fails the test if any message box was shown.
            Assert.Empty(boxes);
        });

        /// <summary>
        /// The search includes children, so controls on tab pages are found. Single requires
        /// exactly one control of that name.
        /// </summary>
        private static Control Find(Form form, string name) => form.Controls.Find(name, true).Single();
        private static string Text(Form form, string name) => Find(form, name).Text;
        private static string[] Items(Form form, string name) => ((ListBox)Find(form, name)).Items.Cast<object>().Select(o => o.ToString()).ToArray();

        private static void Press(Form form, string button, int tab = -1)
        {
            // A tab of -1 leaves the selected tab as it is; otherwise that page is selected before
            // the click.
            if (tab >= 0) ((TabControl)Find(form, "tabControl")).SelectedIndex = tab;
            ((Button)Find(form, button)).PerformClick();
        }

        [Fact]
        public void ClickOnParcelOrBuildingShowsItsForm()
        {
            InArcMap(_data.Gdb1, (host, tool) =>
            {
                // Map coordinates are offsets from X0/Y0. The point (70, 70) lies on parcel 12,
                // whose LV 10 also holds 12/2 and building č.p. 15.
                host.Click(X0 + 70, Y0 + 70);
                Assert.NotEqual(0, tool.Cursor);      // the pressed tool's identify cursor shows on the map
                Assert.Equal(tool.Cursor, (int)host.Window.MapPanel.Cursor.Handle);
                TIdentifyForm form = tool.Form;
                Assert.True(form.Visible);
                Assert.Equal("Parcela", Find(form, "ParTabPage").Text);
                Assert.Equal("12", Text(form, "ParNumberTextBox"));
                Assert.Equal("Horní Ves", Text(form, "KUTextBox"));
                Assert.Equal("10", Text(form, "LVNumberLabel"));
                Assert.Equal(new[] { "Ing. Jan Novák", "Zemědělská a.s." }, Items(form, "OwnersListBox"));
                Assert.Equal(new[] { "12 (Parcela)", "12/2 (Parcela)", "č.p. 15 (Budova)" }, Items(form, "ObjectsListBox"));

                host.Click(X0 + 35, Y0 + 35);   // the building on parcel 12 lies above it
                Assert.Equal("Budova", Find(form, "ParTabPage").Text);
                Assert.Equal("č.p. 15", Text(form, "ParNumberTextBox"));
                Assert.Equal("Horní Ves", Text(form, "KUTextBox"));
                Assert.Equal("10", Text(form, "LVNumberLabel"));
                // Neighbour search stays disabled while a building is shown.
                Assert.False(Find(form, "NeghboursSearchButton").Enabled);
            });
        }

        [Fact]
        public void ToolIsEnabledOnlyWhileTheMapHasFeatureLayers()
        {
            // This geodatabase has no layers, so the map starts without feature layers.
            string empty = Path.Combine(_data.Dir, "empty.gdb");
            // The created database is disposed at once so its files are not held open while the
            // host opens it.
            GdbDatabase.Create(empty).Dispose();
            InArcMap(empty, (host, tool) =>
            {
                Assert.False(tool.Enabled);
                // OP_POLY from Gdb1 is wrapped in a new layer, the first feature layer on this
                // map.
                var layer = new FeatureLayerClass { FeatureClass = ((IFeatureWorkspace)ArcMapHost.OpenWorkspace(_data.Gdb1)).OpenFeatureClass("OP_POLY") };
                host.Map.AddLayer(layer);
                Assert.True(tool.Enabled);
                host.Map.DeleteLayer(layer);
                Assert.False(tool.Enabled);
            });
        }

        [Fact]
        public void DefinitionPointIsResolvedThroughTheStepTable_EmptyPlaceClearsTheForm()
        {
            InArcMap(_data.Gdb1, (host, tool) =>
            {
                host.Click(X0 + 150, Y0 + 80);  // OBDEBO_P point of parcel 12/2 (OBDEBO.PAR_ID)
                Assert.Equal("12/2", Text(tool.Form, "ParNumberTextBox"));
                Assert.Equal(new[] { "Ing. Jan Novák", "Zemědělská a.s." }, Items(tool.Form, "OwnersListBox"));

                // Nothing lies at (400, 400), so the form is cleared rather than keeping the
                // previous parcel.
                host.Click(X0 + 400, Y0 + 400);
                Assert.Equal("", Text(tool.Form, "ParNumberTextBox"));
                Assert.Empty(Items(tool.Form, "OwnersListBox"));
            });
        }

        [Fact]
        public void SearchByNumberAndCadastralArea()
        {
            InArcMap(_data.Gdb1, (host, tool) =>
            {
                // Pressing the tool without clicking the map is enough for tool.Form to be used
                // for searching.
                host.Press(tool);
                TIdentifyForm form = tool.Form;
                Menu search = form.SearchButton.DropDownMenu;

                Find(form, "ParNumberTextBox").Text = "12/2";
                Find(form, "KUTextBox").Text = "Horní Ves";
                search.MenuItems[0].PerformClick();          // Najdi - Parcelu
                Assert.Equal("12/2", Text(form, "ParNumberTextBox"));
                Assert.Equal("10", Text(form, "LVNumberLabel"));
                Assert.True(Find(form, "ParZoomButton").Enabled);

                Find(form, "ParNumberTextBox").Text = "15";
                Find(form, "KUTextBox").Text = "Horní Ves";
                search.MenuItems[1].PerformClick();          // Najdi - Budovu
                Assert.Equal("č.p. 15", Text(form, "ParNumberTextBox"));

                // An unknown number clears the fields and raises no error.
                Find(form, "ParNumberTextBox").Text = "999";
                Find(form, "KUTextBox").Text = "Horní Ves";
                search.MenuItems[0].PerformClick();
                Assert.Equal("", Text(form, "ParNumberTextBox"));
                Assert.Equal("", Text(form, "LVNumberLabel"));

                TIdentification ident = form.Identification;
                Find(form, "ParNumberTextBox").Text = "12";
                Find(form, "KUTextBox").Text = "Nikde";
                // Search is called directly with a row-less TParFeatureInfo, so the
                // EIdentification reaches the test. Raised through the menu, it would end up in a
                // message box.
                var e = Assert.Throws<EIdentification>(() => form.Search(new TParFeatureInfo(ident, (IRow)null, ident.Layer(TIdentification.ParLayerIndex))));
                Assert.Equal(EIdentification.EXC_IDNT_CANNOT_FIND_KU, e.Message);
                // "12a" is rejected as a number format, while "12/2" is accepted above.
                Find(form, "ParNumberTextBox").Text = "12a";
                Find(form, "KUTextBox").Text = "Horní Ves";
                e = Assert.Throws<EIdentification>(() => form.Search(new TParFeatureInfo(ident, (IRow)null, ident.Layer(TIdentification.ParLayerIndex))));
                Assert.Equal(EIdentification.EXC_IDNT_INVALID_NUMBER_FORMAT, e.Message);
            });
        }

        /// <summary>
        /// Expected values are offsets from X0/Y0, compared to 6 decimal places.
        /// </summary>
        private static void AssertExtent(IEnvelope e, double xmin, double ymin, double xmax, double ymax)
        {
            Assert.Equal(X0 + xmin, e.XMin, 6); Assert.Equal(Y0 + ymin, e.YMin, 6);
            Assert.Equal(X0 + xmax, e.XMax, 6); Assert.Equal(Y0 + ymax, e.YMax, 6);
        }

        [Fact]
        public void ZoomToAndSelectInMap()
        {
            InArcMap(_data.Gdb1, (host, tool) =>
            {
                host.Click(X0 + 70, Y0 + 70);
                TIdentifyForm form = tool.Form;
                var view = (IActiveView)host.Map;

                Press(form, "ParZoomButton");                 // parcel 12 (0..100) grown by 20 %
                // Parcel 12 spans 0..100, so 20 % is 20 units, 10 on each side: -10..110.
                AssertExtent(view.Extent, -10, -10, 110, 110);
                Press(form, "ParSelectButton");
                Assert.Equal(1, host.Map.SelectionCount);

                // Tab 1 holds the LV buttons.
                Press(form, "LVZoomButton", 1);               // parcels 12, 12/2 and building 15 of LV 10
                // LV 10 spans 0..200 by 0..100. 20 % adds 40 in x (20 on each side) and 20 in y
                // (10 on each side): -20..220 by -10..110.
                AssertExtent(view.Extent, -20, -10, 220, 110);
                Press(form, "LVSelectButton", 1);
                // The count covers all layers: two parcels and one building.
                Assert.Equal(3, host.Map.SelectionCount);
                // The parcel layer is picked by name. Its selection holds object IDs, here 1 and 2
                // for parcels 12 and 12/2.
                var parcels = (FeatureLayerClass)Enumerable.Range(0, host.Map.LayerCount).Select(host.Map.get_Layer).Single(l => l.Name == "OP_POLY");
                Assert.Equal(new[] { 1, 2 }, parcels.Selection.OrderBy(i => i));
            });
        }

        /// <summary>Every value element of the form's XML shows up in the page its stylesheet writes.</summary>
        private static string AssertHtmlHoldsXml(TObjectInfo info, params string[] expected)
        {
            // The HTML is written through a stream to a temp file, read back and deleted.
            XmlDocument xml = info.GenerateXml();
            string file = Path.GetTempFileName();
            using (var fs = new FileStream(file, FileMode.Create, FileAccess.Write)) info.TransformXmlToHtml(xml, fs);
            string html = File.ReadAllText(file);
            File.Delete(file);
            Assert.Contains("<html", html);
            // The field values are the grandchildren of NewDataSet other than columnname elements.
            // Empty values are skipped because they prove nothing.
            var values = xml.SelectNodes("/NewDataSet/*/*[not(self::columnname)]").Cast<XmlElement>().Select(x => x.InnerText).Where(v => v != "").ToList();
            Assert.NotEmpty(values);
            // Values are escaped for &, < and > as they would appear in HTML text, since Contains
            // compares raw markup. The expected strings go through the same check.
            foreach (string v in values.Concat(expected)) Assert.Contains(v.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"), html);
            return html;
        }

        [Fact]
        public void HtmlReportOfParcelBuildingAndLV()
        {
            InArcMap(_data.Gdb1, (host, tool) =>
            {
                host.Press(tool);
                TIdentification ident = tool.Form.Identification;

                // The info starts with no row, and Find loads it by number and cadastral area.
                var par = new TParFeatureInfo(ident, (IRow)null, ident.Layer(TIdentification.ParLayerIndex));
                par.Find("12/2", "Horní Ves");
                AssertHtmlHoldsXml(par, "12/2", "Horní Ves", "Jihomoravský kraj", "orná půda", "zahrada", "32211", "Ing. Jan Novák", "1/2", "Zemědělská a.s.");

                var bud = new TBudFeatureInfo(ident, (IRow)null, ident.Layer(TIdentification.BudLayerIndex));
                bud.Find("15", "Horní Ves");
                AssertHtmlHoldsXml(bud, "č.p. 15", "budova s číslem popisným", "rodinný dům", "Ing. Jan Novák");

                // Tel is the LV information of the parcel just found, so its page lists the
                // parcel, the building and the owner.
                AssertHtmlHoldsXml(par.Tel, "12/2", "č.p. 15", "Věcné břemeno", "32211", "Zemědělská a.s.");

                // A parcel with no LV row (TEL_ID empty) still gets an LV page, without its area.
                var noLv = new TTelObjectInfo(ident, null, ident.Table(TIdentification.TelTableIndex));
                // An info with a null row yields XML with no katuze.nazev element.
                Assert.Null(noLv.GenerateXml().SelectSingleNode("//katuze.nazev"));
            });
        }

        [Fact]
        public void NeighbouringParcels()
        {
            InArcMap(_data.Gdb1, (host, tool) =>
            {
                host.Click(X0 + 70, Y0 + 70);
                // Tab 2 holds the neighbour controls.
                Press(tool.Form, "NeghboursSearchButton", 2);
                // Parcel 12 borders 12/2 and 13.
                Assert.Equal(new[] { "12/2", "13" }, Items(tool.Form, "NeighboursListBox"));
                Press(tool.Form, "NeighSelectButton", 2);
                // Both neighbours are selected, two features in all.
                Assert.Equal(2, host.Map.SelectionCount);
            });
        }

        [Fact]
        public void SettingsFormWorkspaceReopensTheTables()
        {
            InArcMap(_data.Gdb1, (host, tool) =>
            {
                host.Click(X0 + 70, Y0 + 70);
                TIdentifyForm form = tool.Form;
                Assert.Equal("Horní Ves", Text(form, "KUTextBox"));

                // the dialog: choose the second geodatabase and confirm; a dialog the OK click left open is closed
                string shown = null;
                // The flag ensures the path is entered and OK is clicked only once.
                bool clicked = false;
                // Opening Nastavení blocks in a modal dialog. The timer ticks inside that modal
                // loop and drives the dialog from there.
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    var settings = Application.OpenForms.OfType<TSettingsForm>().FirstOrDefault(f => f.Visible);
                    if (settings == null) return;
                    // Later ticks only close a dialog still open without a result, so the modal
                    // call can return.
                    if (clicked) { if (settings.DialogResult == DialogResult.None) settings.Close(); return; }
                    clicked = true;
                    // The path the dialog showed before editing; it should be the current
                    // geodatabase.
                    shown = Text(settings, "GDBTextBox");
                    Find(settings, "GDBTextBox").Text = _data.Gdb2;
                    ((Button)Find(settings, "OKButton")).PerformClick();
                };
                timer.Start();
                form.Menu.MenuItems[0].PerformClick();        // Nastavení
                // This runs only after the modal dialog has closed.
                timer.Dispose();

                Assert.Equal(_data.Gdb1, shown);
                Assert.Equal(_data.Gdb2, form.Identification.Workspace.PathName);
                // The KU table must be open in the new workspace, not only the path changed.
                Assert.True(form.Identification.Table(TIdentification.KUTableIndex).IsOpened(form.Identification.Workspace));
                // A fresh click shows Gdb2's cadastral area, which proves the tables were
                // reopened.
                host.Click(X0 + 70, Y0 + 70);
                Assert.Equal("Dolní Ves", Text(form, "KUTextBox"));
            });
        }
    }
}
