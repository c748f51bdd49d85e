/*
 * A fixed-size diagnostics dialog that shows three groups of counters: cache hits, misses, entries
 * and nodes; database prefetch and result query counts and times; and the last refresh time. Each
 * value sits in a read-only, borderless, right-aligned text box that starts at "0".
 * InitializeComponent builds and lays out every control, and the matching internal virtual
 * properties expose them so other code can write new values into the boxes. The single Close
 * button is both the accept and the cancel button, so Enter, Esc or a click all close the dialog
 * with DialogResult.Cancel.
 */
using Microsoft.VisualBasic.CompilerServices;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Fenmetia.Insight.Diagnostics
{
	[DesignerGenerated()]
	internal class CountersDialog : Form
	{
		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			// The finally block makes sure the base Form is disposed even if disposing the
			// container throws.
			try
			{
				// When disposing is false (the finalizer path), managed objects are left alone.
				// The null check covers the case where InitializeComponent never created the
				// container.
				if (disposing && components != null)
				{
					// The container owns Timer1, because the timer was built with new
					// Timer(components). The labels, boxes and buttons are disposed by the base
					// Form through its Controls collection.
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		public CountersDialog()
		{
			// Until this call every control property below returns null, so code must not touch
			// them before the constructor has run.
			InitializeComponent();
		}

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.

		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			Timer1 = new Timer(components);
			Label1 = new Label();
			Label2 = new Label();
			GroupBox1 = new GroupBox();
			HitsTextBox = new TextBox();
			NodesTextBox = new TextBox();
			EntriesTextBox = new TextBox();
			MissesTextBox = new TextBox();
			Label4 = new Label();
			Label3 = new Label();
			GroupBox2 = new GroupBox();
			ResultTimeTextBox = new TextBox();
			Label8 = new Label();
			PrefetchTimeTextBox = new TextBox();
			Label7 = new Label();
			ResultCountTextBox = new TextBox();
			Label6 = new Label();
			PrefetchCountTextBox = new TextBox();
			Label5 = new Label();
			CloseButton = new Button();
			GroupBox3 = new GroupBox();
			RefreshTimeTextBox = new TextBox();
			Label9 = new Label();
			GroupBox1.SuspendLayout();
			GroupBox2.SuspendLayout();
			GroupBox3.SuspendLayout();
			SuspendLayout();
			// 
			// Timer1
			// 
			Timer1.Interval = 50;
			// 
			// Label1
			// 
			Label1.AutoSize = true;
			Label1.Location = new Point(20, 34);
			Label1.Margin = new Padding(4, 0, 4, 0);
			Label1.Name = "Label1";
			Label1.Size = new Size(32, 17);
			Label1.TabIndex = 0;
			Label1.Text = "Hits";
			// 
			// Label2
			// 
			Label2.AutoSize = true;
			Label2.Location = new Point(20, 70);
			Label2.Margin = new Padding(4, 0, 4, 0);
			Label2.Name = "Label2";
			Label2.Size = new Size(51, 17);
			Label2.TabIndex = 2;
			Label2.Text = "Misses";
			// 
			// GroupBox1
			// 
			GroupBox1.Controls.Add(HitsTextBox);
			GroupBox1.Controls.Add(NodesTextBox);
			GroupBox1.Controls.Add(EntriesTextBox);
			GroupBox1.Controls.Add(MissesTextBox);
			GroupBox1.Controls.Add(Label4);
			GroupBox1.Controls.Add(Label3);
			GroupBox1.Controls.Add(Label1);
			GroupBox1.Controls.Add(Label2);
			GroupBox1.Location = new Point(16, 15);
			GroupBox1.Margin = new Padding(4);
			GroupBox1.Name = "GroupBox1";
			GroupBox1.Padding = new Padding(4);
			GroupBox1.Size = new Size(336, 175);
			GroupBox1.TabIndex = 1;
			GroupBox1.TabStop = false;
			GroupBox1.Text = "Cache Counters";
			// 
			// HitsTextBox
			// 
			HitsTextBox.BackColor = SystemColors.Control;
			HitsTextBox.BorderStyle = BorderStyle.None;
			HitsTextBox.ForeColor = SystemColors.ControlText;
			HitsTextBox.Location = new Point(168, 39);
			HitsTextBox.Margin = new Padding(4);
			HitsTextBox.Name = "HitsTextBox";
			HitsTextBox.ReadOnly = true;
			HitsTextBox.Size = new Size(145, 15);
			HitsTextBox.TabIndex = 1;
			HitsTextBox.Text = "0";
			HitsTextBox.TextAlign = HorizontalAlignment.Right;
			// 
			// NodesTextBox
			// 
			NodesTextBox.BackColor = SystemColors.Control;
			NodesTextBox.BorderStyle = BorderStyle.None;
			NodesTextBox.ForeColor = SystemColors.ControlText;
			NodesTextBox.Location = new Point(168, 138);
			NodesTextBox.Margin = new Padding(4);
			NodesTextBox.Name = "NodesTextBox";
			NodesTextBox.ReadOnly = true;
			NodesTextBox.Size = new Size(145, 15);
			NodesTextBox.TabIndex = 7;
			NodesTextBox.Text = "0";
			NodesTextBox.TextAlign = HorizontalAlignment.Right;
			// 
			// EntriesTextBox
			// 
			EntriesTextBox.BackColor = SystemColors.Control;
			EntriesTextBox.BorderStyle = BorderStyle.None;
			EntriesTextBox.ForeColor = SystemColors.ControlText;
			EntriesTextBox.Location = new Point(168, 103);
			EntriesTextBox.Margin = new Padding(4);
			EntriesTextBox.Name = "EntriesTextBox";
			EntriesTextBox.ReadOnly = true;
			EntriesTextBox.Size = new Size(145, 15);
			EntriesTextBox.TabIndex = 5;
			EntriesTextBox.Text = "0";
			EntriesTextBox.TextAlign = HorizontalAlignment.Right;
			// 
			// MissesTextBox
			// 
			MissesTextBox.BackColor = SystemColors.Control;
			MissesTextBox.BorderStyle = BorderStyle.None;
			MissesTextBox.ForeColor = SystemColors.ControlText;
			MissesTextBox.Location = new Point(168, 70);
			MissesTextBox.Margin = new Padding(4);
			MissesTextBox.Name = "MissesTextBox";
			MissesTextBox.ReadOnly = true;
			MissesTextBox.Size = new Size(145, 15);
			MissesTextBox.TabIndex = 3;
			MissesTextBox.Text = "0";
			MissesTextBox.TextAlign = HorizontalAlignment.Right;
			// 
			// Label4
			// 
			Label4.AutoSize = true;
			Label4.Location = new Point(19, 138);
			Label4.Margin = new Padding(4, 0, 4, 0);
			Label4.Name = "Label4";
			Label4.Size = new Size(49, 17);
			Label4.TabIndex = 6;
			Label4.Text = "Nodes";
			// 
			// Label3
			// 
			Label3.AutoSize = true;
			Label3.Location = new Point(20, 103);
			Label3.Margin = new Padding(4, 0, 4, 0);
			Label3.Name = "Label3";
			Label3.Size = new Size(52, 17);
			Label3.TabIndex = 4;
			Label3.Text = "Entries";
			// 
			// GroupBox2
			// 
			GroupBox2.Controls.Add(ResultTimeTextBox);
			GroupBox2.Controls.Add(Label8);
			GroupBox2.Controls.Add(PrefetchTimeTextBox);
			GroupBox2.Controls.Add(Label7);
			GroupBox2.Controls.Add(ResultCountTextBox);
			GroupBox2.Controls.Add(Label6);
			GroupBox2.Controls.Add(PrefetchCountTextBox);
			GroupBox2.Controls.Add(Label5);
			GroupBox2.Location = new Point(16, 197);
			GroupBox2.Margin = new Padding(4);
			GroupBox2.Name = "GroupBox2";
			GroupBox2.Padding = new Padding(4);
			GroupBox2.Size = new Size(336, 176);
			GroupBox2.TabIndex = 2;
			GroupBox2.TabStop = false;
			GroupBox2.Text = "Database Counters";
			// 
			// ResultTimeTextBox
			// 
			ResultTimeTextBox.BackColor = SystemColors.Control;
			ResultTimeTextBox.BorderStyle = BorderStyle.None;
			ResultTimeTextBox.ForeColor = SystemColors.ControlText;
			ResultTimeTextBox.Location = new Point(168, 143);
			ResultTimeTextBox.Margin = new Padding(4);
			ResultTimeTextBox.Name = "ResultTimeTextBox";
			ResultTimeTextBox.ReadOnly = true;
			ResultTimeTextBox.Size = new Size(145, 15);
			ResultTimeTextBox.TabIndex = 7;
			ResultTimeTextBox.Text = "0";
			ResultTimeTextBox.TextAlign = HorizontalAlignment.Right;
			// 
			// Label8
			// 
			Label8.AutoSize = true;
			Label8.Location = new Point(20, 143);
			Label8.Margin = new Padding(4, 0, 4, 0);
			Label8.Name = "Label8";
			Label8.Size = new Size(125, 17);
			Label8.TabIndex = 6;
			Label8.Text = "Result Time (Sec.)";
			// 
			// PrefetchTimeTextBox
			// 
			PrefetchTimeTextBox.BackColor = SystemColors.Control;
			PrefetchTimeTextBox.BorderStyle = BorderStyle.None;
			PrefetchTimeTextBox.ForeColor = SystemColors.ControlText;
			PrefetchTimeTextBox.Location = new Point(168, 74);
			PrefetchTimeTextBox.Margin = new Padding(4);
			PrefetchTimeTextBox.Name = "PrefetchTimeTextBox";
			PrefetchTimeTextBox.ReadOnly = true;
			PrefetchTimeTextBox.Size = new Size(145, 15);
			PrefetchTimeTextBox.TabIndex = 3;
			PrefetchTimeTextBox.Text = "0";
			PrefetchTimeTextBox.TextAlign = HorizontalAlignment.Right;
			// 
			// Label7
			// 
			Label7.AutoSize = true;
			Label7.Location = new Point(20, 74);
			Label7.Margin = new Padding(4, 0, 4, 0);
			Label7.Name = "Label7";
			Label7.Size = new Size(138, 17);
			Label7.TabIndex = 2;
			Label7.Text = "Prefetch Time (Sec.)";
			// 
			// ResultCountTextBox
			// 
			ResultCountTextBox.BackColor = SystemColors.Control;
			ResultCountTextBox.BorderStyle = BorderStyle.None;
			ResultCountTextBox.ForeColor = SystemColors.ControlText;
			ResultCountTextBox.Location = new Point(168, 108);
			ResultCountTextBox.Margin = new Padding(4);
			ResultCountTextBox.Name = "ResultCountTextBox";
			ResultCountTextBox.ReadOnly = true;
			ResultCountTextBox.Size = new Size(145, 15);
			ResultCountTextBox.TabIndex = 5;
			ResultCountTextBox.Text = "0";
			ResultCountTextBox.TextAlign = HorizontalAlignment.Right;
			// 
			// Label6
			// 
			Label6.AutoSize = true;
			Label6.Location = new Point(20, 108);
			Label6.Margin = new Padding(4, 0, 4, 0);
			Label6.Name = "Label6";
			Label6.Size = new Size(102, 17);
			Label6.TabIndex = 4;
			Label6.Text = "Result Queries";
			// 
			// PrefetchCountTextBox
			// 
			PrefetchCountTextBox.BackColor = SystemColors.Control;
			PrefetchCountTextBox.BorderStyle = BorderStyle.None;
			PrefetchCountTextBox.ForeColor = SystemColors.ControlText;
			PrefetchCountTextBox.Location = new Point(168, 42);
			PrefetchCountTextBox.Margin = new Padding(4);
			PrefetchCountTextBox.Name = "PrefetchCountTextBox";
			PrefetchCountTextBox.ReadOnly = true;
			PrefetchCountTextBox.Size = new Size(145, 15);
			PrefetchCountTextBox.TabIndex = 1;
			PrefetchCountTextBox.Text = "0";
			PrefetchCountTextBox.TextAlign = HorizontalAlignment.Right;
			// 
			// Label5
			// 
			Label5.AutoSize = true;
			Label5.Location = new Point(20, 42);
			Label5.Margin = new Padding(4, 0, 4, 0);
			Label5.Name = "Label5";
			Label5.Size = new Size(115, 17);
			Label5.TabIndex = 0;
			Label5.Text = "Prefetch Queries";
			// 
			// CloseButton
			// 
			CloseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			CloseButton.DialogResult = DialogResult.Cancel;
			CloseButton.Location = new Point(254, 465);
			CloseButton.Margin = new Padding(4);
			CloseButton.Name = "CloseButton";
			CloseButton.Size = new Size(100, 28);
			CloseButton.TabIndex = 0;
			CloseButton.Text = "Close";
			CloseButton.UseVisualStyleBackColor = true;
			// 
			// GroupBox3
			// 
			GroupBox3.Controls.Add(RefreshTimeTextBox);
			GroupBox3.Controls.Add(Label9);
			GroupBox3.Location = new Point(16, 381);
			GroupBox3.Name = "GroupBox3";
			GroupBox3.Size = new Size(336, 70);
			GroupBox3.TabIndex = 3;
			GroupBox3.TabStop = false;
			GroupBox3.Text = "Refresh Counters";
			// 
			// RefreshTimeTextBox
			// 
			RefreshTimeTextBox.BackColor = SystemColors.Control;
			RefreshTimeTextBox.BorderStyle = BorderStyle.None;
			RefreshTimeTextBox.ForeColor = SystemColors.ControlText;
			RefreshTimeTextBox.Location = new Point(194, 36);
			RefreshTimeTextBox.Margin = new Padding(4);
			RefreshTimeTextBox.Name = "RefreshTimeTextBox";
			RefreshTimeTextBox.ReadOnly = true;
			RefreshTimeTextBox.Size = new Size(119, 15);
			RefreshTimeTextBox.TabIndex = 7;
			RefreshTimeTextBox.Text = "0";
			RefreshTimeTextBox.TextAlign = HorizontalAlignment.Right;
			// 
			// Label9
			// 
			Label9.AutoSize = true;
			Label9.Location = new Point(20, 36);
			Label9.Margin = new Padding(4, 0, 4, 0);
			Label9.Name = "Label9";
			Label9.Size = new Size(166, 17);
			Label9.TabIndex = 6;
			Label9.Text = "Last Refresh Time (Sec.)";
			// 
			// CountersDialog
			// 
			AcceptButton = CloseButton;
			AutoScaleDimensions = new SizeF(8.0f, 16.0f);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = CloseButton;
			ClientSize = new Size(367, 506);
			Controls.Add(GroupBox3);
			Controls.Add(CloseButton);
			Controls.Add(GroupBox2);
			Controls.Add(GroupBox1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Margin = new Padding(4);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "CountersDialog";
			ShowIcon = false;
			ShowInTaskbar = false;
			Text = "Diagnostics";
			GroupBox1.ResumeLayout(false);
			GroupBox1.PerformLayout();
			GroupBox2.ResumeLayout(false);
			GroupBox2.PerformLayout();
			GroupBox3.ResumeLayout(false);
			GroupBox3.PerformLayout();
			ResumeLayout(false);
		}
		/// <summary>
		/// The timer has a 50 ms interval set in InitializeComponent. Nothing in this class starts
		/// it or attaches a Tick handler.
		/// </summary>
		internal virtual Timer Timer1
		{
			get { return _Timer1; }

			// Synchronized locks on the dialog instance, so two assignments cannot run at once.
			// The getter takes no lock.
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _Timer1 = value; }
		}
		private Timer _Timer1;

		internal virtual Label Label1
		{
			get { return _Label1; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _Label1 = value; }
		}
		private Label _Label1;

		internal virtual Label Label2
		{
			get { return _Label2; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _Label2 = value; }
		}
		private Label _Label2;

		internal virtual GroupBox GroupBox1
		{
			get { return _GroupBox1; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _GroupBox1 = value; }
		}
		private GroupBox _GroupBox1;

		internal virtual Label Label3
		{
			get { return _Label3; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _Label3 = value; }
		}
		private Label _Label3;

		internal virtual Label Label4
		{
			get { return _Label4; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _Label4 = value; }
		}
		private Label _Label4;

		/// <summary>
		/// The Nodes value in the Cache Counters group. Other code updates it by setting its Text,
		/// since the box is read-only to the user.
		/// </summary>
		internal virtual TextBox NodesTextBox
		{
			get { return _NodesTextBox; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _NodesTextBox = value; }
		}
		private TextBox _NodesTextBox;

		internal virtual TextBox EntriesTextBox
		{
			get { return _EntriesTextBox; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _EntriesTextBox = value; }
		}
		private TextBox _EntriesTextBox;

		internal virtual TextBox MissesTextBox
		{
			get { return _MissesTextBox; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _MissesTextBox = value; }
		}
		private TextBox _MissesTextBox;

		internal virtual TextBox HitsTextBox
		{
			get { return _HitsTextBox; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _HitsTextBox = value; }
		}
		private TextBox _HitsTextBox;

		internal virtual GroupBox GroupBox2
		{
			get { return _GroupBox2; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _GroupBox2 = value; }
		}
		private GroupBox _GroupBox2;

		internal virtual TextBox PrefetchCountTextBox
		{
			get { return _PrefetchCountTextBox; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _PrefetchCountTextBox = value; }
		}
		private TextBox _PrefetchCountTextBox;

		internal virtual Label Label5
		{
			get { return _Label5; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _Label5 = value; }
		}
		private Label _Label5;

		internal virtual TextBox ResultCountTextBox
		{
			get { return _ResultCountTextBox; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ResultCountTextBox = value; }
		}
		private TextBox _ResultCountTextBox;

		internal virtual Label Label6
		{
			get { return _Label6; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _Label6 = value; }
		}
		private Label _Label6;

		/// <summary>
		/// Holds a figure labelled in seconds. The text box shows whatever string it is given, with
		/// no formatting applied here.
		/// </summary>
		internal virtual TextBox PrefetchTimeTextBox
		{
			get { return _PrefetchTimeTextBox; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _PrefetchTimeTextBox = value; }
		}
		private TextBox _PrefetchTimeTextBox;

		internal virtual Label Label7
		{
			get { return _Label7; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _Label7 = value; }
		}
		private Label _Label7;

		internal virtual TextBox ResultTimeTextBox
		{
			get { return _ResultTimeTextBox; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ResultTimeTextBox = value; }
		}
		private TextBox _ResultTimeTextBox;

		internal virtual Label Label8
		{
			get { return _Label8; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _Label8 = value; }
		}
		private Label _Label8;

		/// <summary>
		/// Replacing this button through the setter does not move AcceptButton or CancelButton,
		/// which still point at the button assigned in InitializeComponent.
		/// </summary>
		internal virtual Button CloseButton
		{
			get { return _CloseButton; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _CloseButton = value; }
		}
		private Button _CloseButton;

		internal virtual GroupBox GroupBox3
		{
			get { return _GroupBox3; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _GroupBox3 = value; }
		}
		private GroupBox _GroupBox3;

		/// <summary>
		/// Sits in the Refresh Counters group and is narrower (119 px) than the other value boxes
		/// so that its longer label fits beside it.
		/// </summary>
		internal virtual TextBox RefreshTimeTextBox
		{
			get { return _RefreshTimeTextBox; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _RefreshTimeTextBox = value; }
		}
		private TextBox _RefreshTimeTextBox;

		internal virtual Label Label9
		{
			get { return _Label9; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _Label9 = value; }
		}
		/// <summary>
		/// Every backing field is assigned only through its property, and that happens inside
		/// InitializeComponent.
		/// </summary>
		private Label _Label9;
	}
}
