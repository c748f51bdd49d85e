partial class PasswordDialog
{
	private System.ComponentModel.IContainer components = null;

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
		this.labelPassword = new System.Windows.Forms.Label();
		this.textBoxPassword = new System.Windows.Forms.TextBox();
		this.labelConfirm = new System.Windows.Forms.Label();
		this.textBoxConfirm = new System.Windows.Forms.TextBox();
		this.flowLayoutPanelButtons = new System.Windows.Forms.FlowLayoutPanel();
		this.buttonCancel = new System.Windows.Forms.Button();
		this.buttonOK = new System.Windows.Forms.Button();
		this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
		this.tableLayoutPanelMain.SuspendLayout();
		this.flowLayoutPanelButtons.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this.tableLayoutPanelMain.ColumnCount = 1;
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelMain.Controls.Add(this.labelPassword, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.textBoxPassword, 0, 1);
		this.tableLayoutPanelMain.Controls.Add(this.labelConfirm, 0, 2);
		this.tableLayoutPanelMain.Controls.Add(this.textBoxConfirm, 0, 3);
		this.tableLayoutPanelMain.Controls.Add(this.flowLayoutPanelButtons, 0, 4);
		this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new System.Drawing.Point(10, 10);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.RowCount = 5;
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelMain.Size = new System.Drawing.Size(264, 136);
		this.tableLayoutPanelMain.TabIndex = 0;
		// 
		// labelPassword
		// 
		this.labelPassword.AutoSize = true;
		this.labelPassword.Location = new System.Drawing.Point(3, 0);
		this.labelPassword.Name = "labelPassword";
		this.labelPassword.Size = new System.Drawing.Size(56, 13);
		this.labelPassword.TabIndex = 0;
		this.labelPassword.Text = "&Password:";
		// 
		// textBoxPassword
		// 
		this.textBoxPassword.Dock = System.Windows.Forms.DockStyle.Fill;
		this.textBoxPassword.Location = new System.Drawing.Point(3, 16);
		this.textBoxPassword.MaxLength = 255;
		this.textBoxPassword.Name = "textBoxPassword";
		this.textBoxPassword.Size = new System.Drawing.Size(258, 20);
		this.textBoxPassword.TabIndex = 1;
		this.textBoxPassword.UseSystemPasswordChar = true;
		// 
		// labelConfirm
		// 
		this.labelConfirm.AutoSize = true;
		this.labelConfirm.Location = new System.Drawing.Point(3, 39);
		this.labelConfirm.Name = "labelConfirm";
		this.labelConfirm.Size = new System.Drawing.Size(99, 13);
		this.labelConfirm.TabIndex = 2;
		this.labelConfirm.Text = "&Reenter password:";
		// 
		// textBoxConfirm
		// 
		this.textBoxConfirm.Dock = System.Windows.Forms.DockStyle.Fill;
		this.textBoxConfirm.Location = new System.Drawing.Point(3, 55);
		this.textBoxConfirm.MaxLength = 255;
		this.textBoxConfirm.Name = "textBoxConfirm";
		this.textBoxConfirm.Size = new System.Drawing.Size(258, 20);
		this.textBoxConfirm.TabIndex = 3;
		this.textBoxConfirm.UseSystemPasswordChar = true;
		// 
		// flowLayoutPanelButtons
		// 
		this.flowLayoutPanelButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.flowLayoutPanelButtons.AutoSize = true;
		this.flowLayoutPanelButtons.Controls.Add(this.buttonCancel);
		this.flowLayoutPanelButtons.Controls.Add(this.buttonOK);
		this.flowLayoutPanelButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
		this.flowLayoutPanelButtons.Location = new System.Drawing.Point(99, 104);
		this.flowLayoutPanelButtons.Margin = new System.Windows.Forms.Padding(0);
		this.flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
		this.flowLayoutPanelButtons.Size = new System.Drawing.Size(162, 29);
		this.flowLayoutPanelButtons.TabIndex = 4;
		// 
		// buttonCancel
		// 
		this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.buttonCancel.Location = new System.Drawing.Point(84, 3);
		this.buttonCancel.Name = "buttonCancel";
		this.buttonCancel.Size = new System.Drawing.Size(75, 23);
		this.buttonCancel.TabIndex = 1;
		this.buttonCancel.Text = "Cancel";
		this.buttonCancel.UseVisualStyleBackColor = true;
		// 
		// buttonOK
		// 
		this.buttonOK.Location = new System.Drawing.Point(3, 3);
		this.buttonOK.Name = "buttonOK";
		this.buttonOK.Size = new System.Drawing.Size(75, 23);
		this.buttonOK.TabIndex = 0;
		this.buttonOK.Text = "OK";
		this.buttonOK.UseVisualStyleBackColor = true;
		this.buttonOK.Click += new System.EventHandler(this.OK_Click);
		// 
		// errorProvider
		// 
		this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
		this.errorProvider.ContainerControl = this;
		// 
		// PasswordDialog
		// 
		this.AcceptButton = this.buttonOK;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.buttonCancel;
		this.ClientSize = new System.Drawing.Size(284, 156);
		this.Controls.Add(this.tableLayoutPanelMain);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "PasswordDialog";
		this.Padding = new System.Windows.Forms.Padding(10);
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Password";
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.flowLayoutPanelButtons.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
		this.ResumeLayout(false);
	}

	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
	private System.Windows.Forms.Label labelPassword;
	private System.Windows.Forms.TextBox textBoxPassword;
	private System.Windows.Forms.Label labelConfirm;
	private System.Windows.Forms.TextBox textBoxConfirm;
	private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelButtons;
	private System.Windows.Forms.Button buttonCancel;
	private System.Windows.Forms.Button buttonOK;
	private System.Windows.Forms.ErrorProvider errorProvider;
}
