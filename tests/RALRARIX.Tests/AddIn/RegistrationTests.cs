using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml.Linq;
using ArcGIS.Desktop.Framework.Contracts;
using RALRARIX.ISKN.ImportAddIn.Actions;
using Xunit;

namespace RALRARIX.Tests.AddIn
{
    /// <summary>
    /// Config.daml, packaged beside the add-in assembly, registers what the code looks up. The
    /// pane's view model itself cannot be made here: MainViewModel's constructor names WPF types.
    /// </summary>
    public class RegistrationTests
    {
        [Fact]
        public void ConfigDaml_RegistersTheModuleTheButtonAndTheDockPaneOfTheCode()
        {
            Assembly addIn = typeof(ISKNFormatAction).Assembly;
            Type module = addIn.GetType("RALRARIX.ISKN.ImportAddIn.ISKNImportModule");
            Assert.IsType(module, module.GetProperty("Current").GetValue(null));

            XElement root = XDocument.Load(Path.Combine(Path.GetDirectoryName(addIn.Location), "Config.daml")).Root;
            Type ClassOf(XElement e) => addIn.GetType((string)root.Attribute("defaultNamespace") + "." + (string)e.Attribute("className"));
            XElement Element(string name, Func<XElement, bool> match) => root.Descendants().Single(e => e.Name.LocalName == name && match(e));

            string dockPaneId = (string)addIn.GetType("RALRARIX.ISKN.ImportAddIn.ISKNImportDockpaneViewModel")
                .GetField("_dockPaneID", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            XElement dockPane = Element("dockPane", e => (string)e.Attribute("id") == dockPaneId);
            Assert.True(typeof(DockPane).IsAssignableFrom(ClassOf(dockPane)));
            // The view is a WPF control, whose type does not load here: its compiled markup is looked up.
            string view = (string)dockPane.Elements().Single(e => e.Name.LocalName == "content").Attribute("className");
            using (var reader = new ResourceReader(addIn.GetManifestResourceStream("RALRARIX.ISKN.ImportAddIn.g.resources")))
                Assert.Contains(reader.Cast<DictionaryEntry>(), r => ((string)r.Key).EndsWith("/" + view.ToLowerInvariant() + ".baml"));

            XElement button = Element("button", e => e.Attribute("className") != null);
            Assert.True(typeof(Button).IsAssignableFrom(ClassOf(button)));
            Element("button", e => (string)e.Attribute("refID") == (string)button.Attribute("id"));
        }
    }
}
