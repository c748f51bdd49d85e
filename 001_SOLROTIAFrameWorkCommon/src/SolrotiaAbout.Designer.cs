namespace SOLROTIA.FrameWork.Common {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using global::Microsoft.VisualBasic.CompilerServices;
    
    
    [DesignerGenerated()]
    internal sealed partial class SolrotiaAbout : System.Windows.Forms.Form {
        
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SolrotiaAbout));
            this.fraÜberschrift = new System.Windows.Forms.Panel();
            this.lblTitelÜberschrift = new System.Windows.Forms.Label();
            this.PictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblFirma = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblTitel = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblProdukt = new System.Windows.Forms.Label();
            this.lblMarke = new System.Windows.Forms.Label();
            this.WebBrowser1 = new System.Windows.Forms.WebBrowser();
            this.lblWWW = new System.Windows.Forms.LinkLabel();
            this.cmdOK = new System.Windows.Forms.Button();
            this.lblEMail = new System.Windows.Forms.LinkLabel();
            this.lblBeschreibung = new System.Windows.Forms.Label();
            this.fraÜberschrift.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // fraÜberschrift
            // 
            this.fraÜberschrift.BackColor = System.Drawing.Color.Transparent;
            this.fraÜberschrift.Controls.Add(this.lblTitelÜberschrift);
            this.fraÜberschrift.Controls.Add(this.PictureBox1);
            this.fraÜberschrift.Dock = System.Windows.Forms.DockStyle.Top;
            this.fraÜberschrift.Location = new System.Drawing.Point(0, 0);
            this.fraÜberschrift.Name = "fraÜberschrift";
            this.fraÜberschrift.Size = new System.Drawing.Size(703, 64);
            this.fraÜberschrift.TabIndex = 1;
            // 
            // lblTitelÜberschrift
            // 
            this.lblTitelÜberschrift.AutoSize = true;
            this.lblTitelÜberschrift.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitelÜberschrift.Location = new System.Drawing.Point(143, 21);
            this.lblTitelÜberschrift.Name = "lblTitelÜberschrift";
            this.lblTitelÜberschrift.Size = new System.Drawing.Size(180, 26);
            this.lblTitelÜberschrift.TabIndex = 1;
            this.lblTitelÜberschrift.Text = "Titel Überschrift";
            // 
            // PictureBox1
            // 
            this.PictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox1.Image")));
            this.PictureBox1.Location = new System.Drawing.Point(3, 0);
            this.PictureBox1.Name = "PictureBox1";
            this.PictureBox1.Size = new System.Drawing.Size(117, 64);
            this.PictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.PictureBox1.TabIndex = 0;
            this.PictureBox1.TabStop = false;
            // 
            // lblFirma
            // 
            this.lblFirma.AutoSize = true;
            this.lblFirma.BackColor = System.Drawing.Color.Transparent;
            this.lblFirma.Location = new System.Drawing.Point(12, 129);
            this.lblFirma.Name = "lblFirma";
            this.lblFirma.Size = new System.Drawing.Size(32, 13);
            this.lblFirma.TabIndex = 2;
            this.lblFirma.Text = "Firma";
            // 
            // lblCopyright
            // 
            this.lblCopyright.AutoSize = true;
            this.lblCopyright.BackColor = System.Drawing.Color.Transparent;
            this.lblCopyright.Location = new System.Drawing.Point(12, 105);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(51, 13);
            this.lblCopyright.TabIndex = 3;
            this.lblCopyright.Text = "Copyright";
            // 
            // lblTitel
            // 
            this.lblTitel.AutoSize = true;
            this.lblTitel.BackColor = System.Drawing.Color.Transparent;
            this.lblTitel.Location = new System.Drawing.Point(12, 81);
            this.lblTitel.Name = "lblTitel";
            this.lblTitel.Size = new System.Drawing.Size(27, 13);
            this.lblTitel.TabIndex = 5;
            this.lblTitel.Text = "Titel";
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblVersion.Location = new System.Drawing.Point(340, 81);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(42, 13);
            this.lblVersion.TabIndex = 6;
            this.lblVersion.Text = "Version";
            // 
            // lblProdukt
            // 
            this.lblProdukt.AutoSize = true;
            this.lblProdukt.BackColor = System.Drawing.Color.Transparent;
            this.lblProdukt.Location = new System.Drawing.Point(340, 105);
            this.lblProdukt.Name = "lblProdukt";
            this.lblProdukt.Size = new System.Drawing.Size(44, 13);
            this.lblProdukt.TabIndex = 7;
            this.lblProdukt.Text = "Produkt";
            // 
            // lblMarke
            // 
            this.lblMarke.AutoSize = true;
            this.lblMarke.BackColor = System.Drawing.Color.Transparent;
            this.lblMarke.Location = new System.Drawing.Point(340, 129);
            this.lblMarke.Name = "lblMarke";
            this.lblMarke.Size = new System.Drawing.Size(37, 13);
            this.lblMarke.TabIndex = 8;
            this.lblMarke.Text = "Marke";
            // 
            // WebBrowser1
            // 
            this.WebBrowser1.AllowNavigation = false;
            this.WebBrowser1.AllowWebBrowserDrop = false;
            this.WebBrowser1.Location = new System.Drawing.Point(15, 202);
            this.WebBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.WebBrowser1.Name = "WebBrowser1";
            this.WebBrowser1.Size = new System.Drawing.Size(667, 267);
            this.WebBrowser1.TabIndex = 9;
            this.WebBrowser1.WebBrowserShortcutsEnabled = false;
            // 
            // lblWWW
            // 
            this.lblWWW.AutoSize = true;
            this.lblWWW.BackColor = System.Drawing.Color.Transparent;
            this.lblWWW.Location = new System.Drawing.Point(12, 153);
            this.lblWWW.Name = "lblWWW";
            this.lblWWW.Size = new System.Drawing.Size(140, 13);
            this.lblWWW.TabIndex = 10;
            this.lblWWW.TabStop = true;
            this.lblWWW.Text = "http://www.vendor.example";
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(587, 484);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(95, 21);
            this.cmdOK.TabIndex = 11;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            // 
            // lblEMail
            // 
            this.lblEMail.AutoSize = true;
            this.lblEMail.BackColor = System.Drawing.Color.Transparent;
            this.lblEMail.Location = new System.Drawing.Point(12, 177);
            this.lblEMail.Name = "lblEMail";
            this.lblEMail.Size = new System.Drawing.Size(124, 13);
            this.lblEMail.TabIndex = 12;
            this.lblEMail.TabStop = true;
            this.lblEMail.Text = "hotline@vendor.example";
            // 
            // lblBeschreibung
            // 
            this.lblBeschreibung.AutoSize = true;
            this.lblBeschreibung.BackColor = System.Drawing.Color.Transparent;
            this.lblBeschreibung.Location = new System.Drawing.Point(340, 153);
            this.lblBeschreibung.Name = "lblBeschreibung";
            this.lblBeschreibung.Size = new System.Drawing.Size(72, 13);
            this.lblBeschreibung.TabIndex = 13;
            this.lblBeschreibung.Text = "Beschreibung";
            // 
            // SOLROTIAAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(703, 519);
            this.ControlBox = false;
            this.Controls.Add(this.lblBeschreibung);
            this.Controls.Add(this.lblEMail);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.lblWWW);
            this.Controls.Add(this.WebBrowser1);
            this.Controls.Add(this.lblMarke);
            this.Controls.Add(this.lblProdukt);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblTitel);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.lblFirma);
            this.Controls.Add(this.fraÜberschrift);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SOLROTIAAbout";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Info";
            this.fraÜberschrift.ResumeLayout(false);
            this.fraÜberschrift.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        internal System.Windows.Forms.Panel fraÜberschrift;
        internal System.Windows.Forms.PictureBox PictureBox1;
        internal System.Windows.Forms.Label lblTitelÜberschrift;
        internal System.Windows.Forms.Label lblFirma;
        internal System.Windows.Forms.Label lblCopyright;
        internal System.Windows.Forms.Label lblTitel;
        internal System.Windows.Forms.Label lblVersion;
        internal System.Windows.Forms.Label lblProdukt;
        internal System.Windows.Forms.Label lblMarke;
        internal System.Windows.Forms.WebBrowser WebBrowser1;
        private System.Windows.Forms.LinkLabel _lblWWW;

        /// <summary>
        /// The setter moves the LinkClicked handler from the old control to the new one. A fresh
        /// delegate still unsubscribes the old one, because delegates compare equal by target and
        /// method. The assignment in InitializeComponent is what wires the click.
        /// </summary>
        internal System.Windows.Forms.LinkLabel lblWWW {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return this._lblWWW;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                // Built once and used for both the -= and the +=, so a reassignment never leaves
                // the handler attached twice.
                LinkLabelLinkClickedEventHandler value_default = new LinkLabelLinkClickedEventHandler(this.lblWWW_LinkClicked);
                if ((this._lblWWW != null)) {
                    this._lblWWW.LinkClicked -= value_default;
                }
                this._lblWWW = value;
                if ((this._lblWWW != null)) {
                    this._lblWWW.LinkClicked += value_default;
                }
            }
        }

        private System.Windows.Forms.Button _cmdOK;

        /// <summary>
        /// Same pattern as lblWWW: assigning a new button moves the Click handler to it. Setting
        /// the field directly would leave the button unwired.
        /// </summary>
        internal System.Windows.Forms.Button cmdOK {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return this._cmdOK;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                EventHandler value_default = new EventHandler(this.cmdOK_Click);
                if ((this._cmdOK != null)) {
                    this._cmdOK.Click -= value_default;
                }
                this._cmdOK = value;
                if ((this._cmdOK != null)) {
                    this._cmdOK.Click += value_default;
                }
            }
        }

        private System.Windows.Forms.LinkLabel _lblEMail;

        /// <summary>
        /// Same pattern as lblWWW: the LinkClicked handler follows whatever control is assigned
        /// here.
        /// </summary>
        internal System.Windows.Forms.LinkLabel lblEMail {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return this._lblEMail;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                LinkLabelLinkClickedEventHandler value_default = new LinkLabelLinkClickedEventHandler(this.lblEMail_LinkClicked);
                if ((this._lblEMail != null)) {
                    this._lblEMail.LinkClicked -= value_default;
                }
                this._lblEMail = value;
                if ((this._lblEMail != null)) {
                    this._lblEMail.LinkClicked += value_default;
                }
            }
        }
        internal System.Windows.Forms.Label lblBeschreibung;
    }
}
