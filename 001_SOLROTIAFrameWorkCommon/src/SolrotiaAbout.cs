/*
 * Shows an about dialog: Anzeigen copies the caller's strings into the labels and the embedded
 * browser, then shows the form modally until cmdOK closes it. The link labels hand either their
 * URL text or a built mailto address to ShellExecute. The background is painted as two vertical
 * gradients split at the header panel's height, and Resize repaints it. The lblWWW, cmdOK and
 * lblEMail handlers are attached by their property setters when InitializeComponent assigns those
 * controls.
 */
namespace SOLROTIA.FrameWork.Common {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using global::Microsoft.VisualBasic;
    using global::Microsoft.VisualBasic.CompilerServices;
    
    
    internal sealed partial class SolrotiaAbout : System.Windows.Forms.Form {
        
        public SolrotiaAbout() {
            this.Resize += new System.EventHandler(this.frmAbout_Resize);
            this.Load += new System.EventHandler(this.frmAbout_Load);
            //Dieser Aufruf ist für den Windows Form-Designer erforderlich.
            InitializeComponent();
        }
        
        //Die Form überschreibt den Löschvorgang der Basisklasse, um Komponenten zu bereinigen.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing) {
            try {
                // The null check covers a form whose components container was never created.
                if (disposing && (this.components != null)) {
                    this.components.Dispose();
                }
            }
            finally {
                base.Dispose(disposing);
            }
        }
        
        private void frmAbout_Load(System.Object sender, System.EventArgs e) {
        }
        
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e) {
            // An angle of 90 degrees makes the gradient run top to bottom, and this fill covers
            // only the header band.
            using (LinearGradientBrush b1 = new LinearGradientBrush(this.ClientRectangle, Color.White, Color.FromArgb(245, 249, 255), 90)) {
                e.Graphics.FillRectangle(b1, this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width, this.fraÜberschrift.Height);
            }
            LinearGradientBrush b2 = new LinearGradientBrush(this.ClientRectangle, Color.FromArgb(208, 214, 218), Color.FromArgb(185, 209, 234), 90);
            using (b2) {
                // The body fill starts below the header but uses the full client height, so it
                // runs past the bottom edge and is clipped there.
                e.Graphics.FillRectangle(b2, this.ClientRectangle.X, (this.ClientRectangle.Y + this.fraÜberschrift.Height), this.ClientRectangle.Width, this.ClientRectangle.Height);
            }
        }
        
        private void frmAbout_Resize(object sender, System.EventArgs e) {
            // The gradient brushes are sized from ClientRectangle, so without a full repaint a
            // resized form would keep bands drawn for the old size.
            this.Invalidate();
        }
        
        private void cmdOK_Click(object sender, System.EventArgs e) {
            this.Close();
        }
        
        private void lblWWW_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
            this.ShellExecute(this.lblWWW.Text);
        }
        
        private void lblEMail_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
            string betreff = "";
            // Only spaces are encoded, so title "A", product "B" and version "1.0" give
            // "A%20(B)%20%20Version:%201.0".
            betreff = Strings.Replace((this.lblTitel.Text + " (" + this.lblProdukt.Text + ")  Version: " + this.lblVersion.Text), " ", "%20");
            this.ShellExecute(("mailto:hotline@vendor.example?Subject=" + betreff + "&Body=Sehr%20geehrtes%20SOLROTIA%20Team.%0D%0A%0D%0A"));
        }
        
        /// <summary>
        /// Any failure to start the target yields null, and the link handlers ignore the result, so
        /// a failed click does nothing visible.
        /// </summary>
        private Process ShellExecute(string datei, string parameter = "", string ausführenInVerzeichnis = "", ProcessWindowStyle showCmd = ProcessWindowStyle.Normal) {
            try {
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.Verb = "open";
                psi.WindowStyle = showCmd;
                psi.FileName = datei;
                psi.WorkingDirectory = ausführenInVerzeichnis;
                psi.Arguments = parameter;
                psi.UseShellExecute = true;
                return Process.Start(psi);
            }
            catch (Exception) {
                return null;
            }
        }
        
        /// <summary>
        /// Zeigt den Info-Dialog mit den übergebenen Angaben modal an.
        /// </summary>
        internal void Anzeigen(string titel, string version, string copyright, string firma, string beschreibung, string produkt, string marke, string infotextHtml) {
            // Ausgewählte Titel-Anzeige
            this.lblTitelÜberschrift.Text = titel;
            // Feldtitel wieder zuweisen
            this.lblTitel.Text = titel;
            // Alle Felder zuweisen
            this.lblVersion.Text = version;
            this.lblCopyright.Text = copyright;
            this.lblFirma.Text = firma;
            this.lblProdukt.Text = produkt;
            this.lblMarke.Text = marke;
            this.lblBeschreibung.Text = beschreibung;
            // The HTML is set before ShowDialog, which blocks until the dialog closes.
            this.WebBrowser1.DocumentText = infotextHtml;
            this.ShowDialog();
        }
    }
}
