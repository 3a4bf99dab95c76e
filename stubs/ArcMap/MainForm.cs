// Stands for ArcMap's main window: the toolbars, the table of contents and the map window (not drawn;
// its status line shows the map position under the mouse, the extent and the selection).
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

namespace Stubs.ArcMap
{
    public class MainForm : Form
    {
        private readonly ArcMapHost _host;
        private readonly ToolStrip _toolBar = new ToolStrip();
        private readonly CheckedListBox _contents = new CheckedListBox { Name = "Layers", Dock = DockStyle.Left, Width = 160, CheckOnClick = true };
        public readonly Panel MapPanel = new Panel { Dock = DockStyle.Fill, BackColor = Color.White, Size = new Size(800, 600) };
        private readonly StatusStrip _status = new StatusStrip();
        private readonly ToolStripStatusLabel _position = new ToolStripStatusLabel();
        private readonly ToolStripStatusLabel _view = new ToolStripStatusLabel();

        public MainForm(ArcMapHost host)
        {
            _host = host;
            Text = host.Map.Name + " - ArcMap";
            ClientSize = new Size(960, 650);
            _status.Items.AddRange(new ToolStripItem[] { _position, _view });
            Controls.Add(MapPanel);
            Controls.Add(_contents);
            Controls.Add(_toolBar);
            Controls.Add(_status);
            for (int i = 0; i < host.Map.LayerCount; i++) _contents.Items.Add(host.Map.get_Layer(i).Name, true);
            // Toggling a layer only sets Visible and raises no refresh, so the status line keeps
            // its old text, unlike ArcMap, which redraws the map.
            _contents.ItemCheck += (s, e) => host.Map.get_Layer(e.Index).Visible = e.NewValue == CheckState.Checked;
            MapPanel.Resize += (s, e) => SetDeviceFrame();
            MapPanel.MouseDown += (s, e) => host.MapMouseDown(Button(e.Button), (int)ModifierKeys >> 16, e.X, e.Y);
            MapPanel.MouseMove += (s, e) =>
            {
                IPoint p = host.Map.ScreenDisplay.DisplayTransformation.ToMapPoint(e.X, e.Y);
                _position.Text = string.Format(CultureInfo.InvariantCulture, "{0:0.00}, {1:0.00}", p.X, p.Y);
            };
            host.Map.Refreshed += (s, e) => ShowView();
            SetDeviceFrame();
        }

        private static int Button(MouseButtons b) => b == MouseButtons.Left ? 1 : b == MouseButtons.Right ? 2 : b == MouseButtons.Middle ? 4 : 0;

        private void SetDeviceFrame()
        {
            var frame = new ESRI.ArcGIS.Display.tagRECT { right = MapPanel.ClientSize.Width, bottom = MapPanel.ClientSize.Height };
            _host.Map.ScreenDisplay.DisplayTransformation.DeviceFrame = frame;
        }

        /// <summary>One button per command of the toolbars; a pressed tool stays checked.</summary>
        public void ShowToolBars()
        {
            // The commands of every toolbar go onto one strip, where ArcMap shows each toolbar as
            // its own bar. Enabled is read only once, when the button is made, while ArcMap asks
            // each command again as the state changes.
            foreach (ICommand command in _host.Commands)
            {
                var button = new ToolStripButton(command.Caption) { ToolTipText = command.Tooltip, Enabled = command.Enabled };
                button.Click += (s, e) =>
                {
                    _host.Press(command);
                    foreach (ToolStripButton b in _toolBar.Items) b.Checked = b == button && command is ITool;
                };
                _toolBar.Items.Add(button);
            }
            ShowView();
        }

        private void ShowView()
        {
            IEnvelope e = ((IActiveView)_host.Map).Extent;
            _view.Text = string.Format(CultureInfo.InvariantCulture, "Výřez {0:0.00}, {1:0.00} – {2:0.00}, {3:0.00}; vybráno {4}",
                e.XMin, e.YMin, e.XMax, e.YMax, _host.Map.SelectionCount);
        }

        /// <summary>The texts of the open windows, as the screen of a headless run.</summary>
        public static string DumpOpenWindows()
        {
            var sb = new System.Text.StringBuilder();
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible))
            {
                sb.AppendLine("== " + f.Text + " ==");
                Dump(f, sb);
            }
            return sb.ToString();
        }

        private static void Dump(Control c, System.Text.StringBuilder sb)
        {
            foreach (Control child in c.Controls)
            {
                if ((child is Label || child is TextBox || child is TabPage || child is GroupBox) && child.Text.Trim() != "")
                    sb.AppendLine(child.Name + ": " + child.Text);
                if (child is StatusStrip status)
                    foreach (ToolStripItem item in status.Items) sb.AppendLine(item.Text);
                if (child is ListBox list)
                    foreach (object item in list.Items) sb.AppendLine(child.Name + ": " + item);
                Dump(child, sb);
            }
        }
    }
}
