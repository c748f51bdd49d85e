/*
 * Small top-most window that shows one line of progress text, set through InfoText, and takes the
 * assembly name as its title once loaded. AutoSize lets it widen with long text, while MaximumSize
 * caps its height at 66 pixels and MinimumSize keeps it at least 384 wide; every resize recenters
 * it horizontally.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace TalteVan.Forms
{

    [DesignerGenerated()]
    public class FormProgress : Form
    {

        [DebuggerNonUserCode()]
        public FormProgress()
        {
            // Handlers are attached before InitializeComponent, so size changes made during the
            // designer code already trigger the recentering.
            this.Resize += new EventHandler(FormProgress_Resize);
            Load += new EventHandler(FormProgress_Load);
            InitializeComponent();
        }

        //Das Formular überschreibt den Löschvorgang, um die Komponentenliste zu bereinigen.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes base.Dispose run even if disposing the component container
            // throws.
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        //Für Windows Form-Designer erforderlich
        private System.ComponentModel.IContainer components;

        [AccessedThroughProperty("lblText")]
        private Label _lblText;

        //HINWEIS: Die folgende Prozedur ist für den Windows Form-Designer erforderlich
        //Sie kann mit dem Windows Form-Designer geändert werden.  
        //Verwenden Sie nicht den Code-Editor zur Bearbeitung.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            lblText = new Label();
            SuspendLayout();
            //
            //lblText
            //
            lblText.AutoSize = true;
            lblText.Location = new Point(12, 9);
            lblText.Name = "lblText";
            lblText.Size = new Size(28, 13);
            lblText.TabIndex = 4;
            lblText.Text = "Text";
            //
            //FormProgress
            //
            AutoScaleDimensions = new SizeF(6.0f, 13.0f);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            ClientSize = new Size(368, 32);
            Controls.Add(lblText);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            MaximizeBox = false;
            MaximumSize = new Size(99999, 66);
            MinimizeBox = false;
            MinimumSize = new Size(384, 0);
            Name = "FormProgress";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Fortschritt";
            TopMost = true;
            ResumeLayout(false);
            PerformLayout();

        }

        internal virtual Label lblText
        {
            [DebuggerNonUserCode()]
            get { return _lblText; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set { _lblText = value; }
        }


        public string InfoText
        {
            get { return lblText.Text; }
            set { lblText.Text = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private void FormProgress_Load(object sender, EventArgs e)
        {
            Text = My.MyProject.Application.Info.AssemblyName;
        }

        private void FormProgress_Resize(object sender, EventArgs e)
        {
            // Centers horizontally on the primary screen's working area: with a 1920-wide area and
            // a 384-wide form, Left = 960 − 192 = 768. The vertical position is not touched, and
            // checked turns an out-of-range result into an OverflowException.
            Left = checked((int)Math.Round(My.MyProject.Computer.Screen.WorkingArea.Width / 2.0d - Width/2.0d));
        }
    }
}
