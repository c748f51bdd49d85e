using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Windows.Forms;

namespace Fenmetia.XDIF
{
    [DesignerGenerated()]
    public partial class ManageAddin : Form
    {

        // The form overrides the dispose method to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Required by the Windows Form Designer

        private System.ComponentModel.IContainer components;

        // Note: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManageAddin));
            EnableButton = new Button();
            EnableButton.Click += new EventHandler(EnableButton_Click);
            DisableButton = new Button();
            DisableButton.Click += new EventHandler(DisableButton_Click);
            AppDescriptionLabel = new Label();
            Label3 = new Label();
            PictureBox1 = new PictureBox();
            FlowLayoutPanel1 = new FlowLayoutPanel();
            FlowLayoutPanel2 = new FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)PictureBox1).BeginInit();
            FlowLayoutPanel1.SuspendLayout();
            FlowLayoutPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // EnableButton
            // 
            EnableButton.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            EnableButton.Location = new Point(5, 5);
            EnableButton.Margin = new Padding(5);
            EnableButton.Name = "EnableButton";
            EnableButton.Size = new Size(256, 77);
            EnableButton.TabIndex = 2;
            EnableButton.Text = "Enable for ALL installed versions of Office";
            EnableButton.UseVisualStyleBackColor = true;
            // 
            // DisableButton
            // 
            DisableButton.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            DisableButton.Location = new Point(5, 92);
            DisableButton.Margin = new Padding(5);
            DisableButton.Name = "DisableButton";
            DisableButton.Size = new Size(256, 77);
            DisableButton.TabIndex = 4;
            DisableButton.Text = "Disable for ALL installed versions of Office";
            DisableButton.UseVisualStyleBackColor = true;
            // 
            // AppDescriptionLabel
            // 
            AppDescriptionLabel.Font = new Font("Segoe UI", 10.2f);
            AppDescriptionLabel.ForeColor = SystemColors.ControlText;
            AppDescriptionLabel.Location = new Point(5, 0);
            AppDescriptionLabel.Margin = new Padding(5, 0, 5, 0);
            AppDescriptionLabel.Name = "AppDescriptionLabel";
            AppDescriptionLabel.Size = new Size(440, 76);
            AppDescriptionLabel.TabIndex = 5;
            AppDescriptionLabel.Text = "Manage whether {0} is available within Microsoft Excel®.";
            // 
            // Label3
            // 
            Label3.Font = new Font("Segoe UI", 10.2f);
            Label3.Location = new Point(5, 76);
            Label3.Margin = new Padding(5, 0, 5, 0);
            Label3.Name = "Label3";
            Label3.Size = new Size(440, 43);
            Label3.TabIndex = 7;
            Label3.Text = "This action is only applied to the current user.";
            // 
            // PictureBox1
            // 
            PictureBox1.Dock = DockStyle.Left;
            PictureBox1.Image = (Image)resources.GetObject("PictureBox1.Image");
            PictureBox1.Location = new Point(0, 0);
            PictureBox1.Margin = new Padding(5);
            PictureBox1.Name = "PictureBox1";
            PictureBox1.Size = new Size(570, 180);
            PictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            PictureBox1.TabIndex = 8;
            PictureBox1.TabStop = false;
            // 
            // FlowLayoutPanel1
            // 
            FlowLayoutPanel1.Controls.Add(EnableButton);
            FlowLayoutPanel1.Controls.Add(DisableButton);
            FlowLayoutPanel1.Location = new Point(782, 0);
            FlowLayoutPanel1.Margin = new Padding(4);
            FlowLayoutPanel1.Name = "FlowLayoutPanel1";
            FlowLayoutPanel1.Size = new Size(268, 180);
            FlowLayoutPanel1.TabIndex = 9;
            // 
            // FlowLayoutPanel2
            // 
            FlowLayoutPanel2.Controls.Add(AppDescriptionLabel);
            FlowLayoutPanel2.Controls.Add(Label3);
            FlowLayoutPanel2.Location = new Point(276, 35);
            FlowLayoutPanel2.Margin = new Padding(4);
            FlowLayoutPanel2.Name = "FlowLayoutPanel2";
            FlowLayoutPanel2.Size = new Size(499, 135);
            FlowLayoutPanel2.TabIndex = 10;
            // 
            // ManageAddin
            // 
            AcceptButton = EnableButton;
            AutoScaleDimensions = new SizeF(144f, 144f);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            BackColor = Color.White;
            BackgroundImageLayout = ImageLayout.Center;
            ClientSize = new Size(1052, 180);
            Controls.Add(FlowLayoutPanel2);
            Controls.Add(FlowLayoutPanel1);
            Controls.Add(PictureBox1);
            DoubleBuffered = true;
            Font = new Font("Segoe UI", 7.8f);
            ForeColor = SystemColors.WindowText;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Margin = new Padding(5);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ManageAddin";
            Text = "{0} AddIn Manager";
            ((System.ComponentModel.ISupportInitialize)PictureBox1).EndInit();
            FlowLayoutPanel1.ResumeLayout(false);
            FlowLayoutPanel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        internal virtual Button EnableButton { get; set; }

        internal virtual Button DisableButton { get; set; }

        internal virtual Label AppDescriptionLabel { get; set; }

        internal virtual Label Label3 { get; set; }

        internal virtual PictureBox PictureBox1 { get; set; }

        internal virtual FlowLayoutPanel FlowLayoutPanel1 { get; set; }

        internal virtual FlowLayoutPanel FlowLayoutPanel2 { get; set; }
    }
}
