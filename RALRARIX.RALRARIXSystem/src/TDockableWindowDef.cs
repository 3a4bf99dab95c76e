/*
 * Provides a borderless WinForms form that ArcGIS can host as a dockable window through
 * IDockableWindowDef. The host calls OnCreate, reads ChildHWND, Caption, Name and UserData, and
 * calls OnDestroy, which disposes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Framework;

namespace RALRARIX.RALRARIXSystem {
    public class TDockableWindowDef : Form, IDockableWindowDef
    {
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Backing fields for Caption and UserData; nothing here assigns them, so they stay null
        /// unless a subclass sets them.
        /// </summary>
        protected string _Caption;
        protected object _UserData;	

        public TDockableWindowDef() {
            InitializeComponent();
        }
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Private Part
        private void InitializeComponent() {
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(428, 488);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TDockableWindowDef";
            this.ShowInTaskbar = false;
        }
        #endregion Private Part
        #region Public Part
        public virtual void OnCreate(Object hook) {
            CreateControl();
        }
        public virtual void OnDestroy() {
            Dispose();
        }
        public virtual	string Caption {
			get { return _Caption; }
		} 
        /// <summary>
        /// Reading Handle creates the native window on first access if it does not exist yet.
        /// </summary>
        public int ChildHWND {
    		get { return Handle.ToInt32(); }
		}
        public virtual Object UserData {
			get { return _UserData; }
		} 
        /// <summary>
        /// Explicit implementation that returns the form's Name, which InitializeComponent sets to
        /// the class name.
        /// </summary>
        string IDockableWindowDef.Name {
			get { return base.Name; }
		}
        #endregion Public Part
    }
}
