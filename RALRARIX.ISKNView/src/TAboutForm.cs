/*
 * Shows the application caption and the version of the executing assembly. OK is both the accept
 * and the cancel button, so Enter and Esc close the dialog.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace RALRARIX.ISKNView
{
  /// <summary>
  /// Okno O aplikaci: název a verze programu
  /// </summary>
  public class TAboutForm : System.Windows.Forms.Form
  {
    private System.Windows.Forms.Label NameLabel;
    private System.Windows.Forms.Label VersionLabel;
    private System.Windows.Forms.Button OKButton;

    public TAboutForm()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      this.NameLabel = new System.Windows.Forms.Label();
      this.VersionLabel = new System.Windows.Forms.Label();
      this.OKButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      this.NameLabel.Name = "NameLabel";
      this.NameLabel.Font = new System.Drawing.Font(this.Font.FontFamily, 12F, System.Drawing.FontStyle.Bold);
      this.NameLabel.Location = new System.Drawing.Point(10, 12);
      this.NameLabel.Size = new System.Drawing.Size(240, 24);
      this.NameLabel.Text = TToolBar.ApplicationCaption;
      this.VersionLabel.Name = "VersionLabel";
      this.VersionLabel.Location = new System.Drawing.Point(10, 40);
      this.VersionLabel.Size = new System.Drawing.Size(240, 16);
      this.VersionLabel.Text = "Verze " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
      this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.OKButton.Location = new System.Drawing.Point(92, 66);
      this.OKButton.Size = new System.Drawing.Size(75, 23);
      this.OKButton.Text = "OK";
      this.AcceptButton = this.OKButton;
      this.CancelButton = this.OKButton;
      this.ClientSize = new System.Drawing.Size(260, 100);
      this.Controls.Add(this.NameLabel);
      this.Controls.Add(this.VersionLabel);
      this.Controls.Add(this.OKButton);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "TAboutForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "O aplikaci " + TToolBar.ApplicationCaption;
      this.ResumeLayout(false);
    }
  }
}
