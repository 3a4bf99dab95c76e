/*
 * Lets the user pick the ISKN geodatabase path. OK opens it with the workspace factory chosen by
 * its extension, keeps it in _Workspace and closes the dialog. If opening fails, an error is shown
 * and the dialog stays open. Setting Workspace fills the path box.
 */
using System;
using System.Windows.Forms;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesGDB;

namespace RALRARIX.ISKNView
{
  /// <summary>
  /// Okno nastavení: výběr geodatabáze s daty ISKN
  /// </summary>
  public class TSettingsForm : System.Windows.Forms.Form
  {
    private System.Windows.Forms.Label GDBCaptionLabel;
    private System.Windows.Forms.TextBox GDBTextBox;
    private System.Windows.Forms.Button GDBBrowseButton;
    private System.Windows.Forms.Button OKButton;
    private System.Windows.Forms.Button StornoButton;

    /// <summary>
    /// The last opened workspace; OK compares its PathName with the entered path so the same
    /// geodatabase is not reopened.
    /// </summary>
    protected IWorkspace _Workspace;

    public TSettingsForm(TIdentification AIdentification)
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      this.GDBCaptionLabel = new System.Windows.Forms.Label();
      this.GDBTextBox = new System.Windows.Forms.TextBox();
      this.GDBBrowseButton = new System.Windows.Forms.Button();
      this.OKButton = new System.Windows.Forms.Button();
      this.StornoButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      this.GDBCaptionLabel.Location = new System.Drawing.Point(10, 12);
      this.GDBCaptionLabel.Size = new System.Drawing.Size(300, 16);
      this.GDBCaptionLabel.Text = "Geodatabáze s daty ISKN (.gdb, .mdb):";
      this.GDBTextBox.Name = "GDBTextBox";
      this.GDBTextBox.Location = new System.Drawing.Point(10, 32);
      this.GDBTextBox.Size = new System.Drawing.Size(300, 20);
      this.GDBBrowseButton.Name = "GDBBrowseButton";
      this.GDBBrowseButton.Location = new System.Drawing.Point(316, 31);
      this.GDBBrowseButton.Size = new System.Drawing.Size(30, 22);
      this.GDBBrowseButton.Text = "...";
      this.GDBBrowseButton.Click += new System.EventHandler(this.GDBBrowseButton_Click);
      this.OKButton.Name = "OKButton";
      this.OKButton.Location = new System.Drawing.Point(190, 66);
      this.OKButton.Size = new System.Drawing.Size(75, 23);
      this.OKButton.Text = "OK";
      this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
      this.StornoButton.Name = "StornoButton";
      this.StornoButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.StornoButton.Location = new System.Drawing.Point(271, 66);
      this.StornoButton.Size = new System.Drawing.Size(75, 23);
      this.StornoButton.Text = "Storno";
      this.AcceptButton = this.OKButton;
      this.CancelButton = this.StornoButton;
      this.ClientSize = new System.Drawing.Size(356, 100);
      this.Controls.Add(this.GDBCaptionLabel);
      this.Controls.Add(this.GDBTextBox);
      this.Controls.Add(this.GDBBrowseButton);
      this.Controls.Add(this.OKButton);
      this.Controls.Add(this.StornoButton);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "TSettingsForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = TToolBar.ApplicationCaption + " - Nastavení";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Geodatabáze, nad kterou identifikace pracuje; zobrazí se cesta k ní.
    /// </summary>
    public IWorkspace Workspace
    {
      get { return _Workspace; }
      set
      {
        _Workspace = value;
        // A null workspace shows an empty path.
        this.GDBTextBox.Text = (value == null) ? "" : value.PathName;
      }
    }

    private void GDBBrowseButton_Click(object sender, System.EventArgs e)
    {
      //souborová geodatabáze je adresář .gdb
      FolderBrowserDialog Dialog = new FolderBrowserDialog();
      Dialog.SelectedPath = this.GDBTextBox.Text;
      if (Dialog.ShowDialog(this) == DialogResult.OK)
        this.GDBTextBox.Text = Dialog.SelectedPath;
    }

    private void OKButton_Click(object sender, System.EventArgs e)
    {
      try
      {
        string sPath = this.GDBTextBox.Text.Trim();
        //stejná cesta - ponecháme otevřenou geodatabázi
        if (_Workspace == null || _Workspace.PathName != sPath)
        {
          //osobní geodatabáze (.mdb) nebo souborová (.gdb)
          IWorkspaceFactory Factory;
          // The check ignores case, so "ISKN.MDB" uses the Access factory; any other path goes to
          // the file geodatabase factory.
          if (sPath.ToLower().EndsWith(".mdb"))
            Factory = new AccessWorkspaceFactoryClass();
          else
            Factory = new FileGDBWorkspaceFactoryClass();
          _Workspace = Factory.OpenFromFile(sPath, 0);
        }
        // OKButton has no DialogResult of its own, so the dialog closes only here, after a
        // successful open.
        this.DialogResult = DialogResult.OK;
      }
      catch (Exception exc)
      {
        // OpenFromFile threw before the assignment, so _Workspace keeps its previous value, and
        // DialogResult stays unset, which leaves the dialog open.
        TToolBar.ShowError(new EIdentification("Nelze otevřít geodatabázi.", "Geodatabáze : '" + this.GDBTextBox.Text + "'", exc));
      }
    }
  }
}
