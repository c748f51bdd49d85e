using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace TalteVan.Configuration
{
	[DesignerGenerated()]
	public partial class SettingsEditor : System.Windows.Forms.Form
	{

		// Das Formular überschreibt den Löschvorgang, um die Komponentenliste zu bereinigen.
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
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

		// Wird vom Windows Form-Designer benötigt.
		private System.ComponentModel.IContainer components;

		// Hinweis: Folgende Prozedur ist für den Windows Form-Designer erforderlich
		// Das Bearbeiten ist mit dem Windows Form-Designer möglich.  
		// Das Bearbeiten mit dem Code-Editor ist nicht möglich.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsEditor));
			this.lblInfo = new System.Windows.Forms.Label();
			this.propLocal = new System.Windows.Forms.PropertyGrid();
			this.propGlobal = new System.Windows.Forms.PropertyGrid();
			this.TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.btnSaveSettings = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.TableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			//
			//lblInfo
			//
			this.lblInfo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lblInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
			this.lblInfo.Location = new System.Drawing.Point(11, 15);
			this.lblInfo.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(424, 49);
			this.lblInfo.TabIndex = 41;
			this.lblInfo.Text = "Sie müssen das TalteVan Addin nach dem Speichern neu laden damit die Einstel" + "lungen wirksam werden.";
			//
			//propLocal
			//
			this.propLocal.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.propLocal.Location = new System.Drawing.Point(14, 66);
			this.propLocal.Margin = new System.Windows.Forms.Padding(2);
			this.propLocal.Name = "propLocal";
			this.propLocal.Size = new System.Drawing.Size(421, 244);
			this.propLocal.TabIndex = 42;
			//
			//propGlobal
			//
			this.propGlobal.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom 
            | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.propGlobal.Location = new System.Drawing.Point(14, 327);
			this.propGlobal.Margin = new System.Windows.Forms.Padding(2);
			this.propGlobal.Name = "propGlobal";
			this.propGlobal.Size = new System.Drawing.Size(421, 275);
			this.propGlobal.TabIndex = 43;
			//
			//TableLayoutPanel1
			//
			this.TableLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.TableLayoutPanel1.ColumnCount = 2;
			this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50));
			this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50));
			this.TableLayoutPanel1.Controls.Add(this.btnSaveSettings, 0, 0);
			this.TableLayoutPanel1.Controls.Add(this.btnCancel, 1, 0);
			this.TableLayoutPanel1.Location = new System.Drawing.Point(288, 615);
			this.TableLayoutPanel1.Name = "TableLayoutPanel1";
			this.TableLayoutPanel1.RowCount = 1;
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50));
			this.TableLayoutPanel1.Size = new System.Drawing.Size(146, 29);
			this.TableLayoutPanel1.TabIndex = 45;
			//
			//btnSaveSettings
			//
			this.btnSaveSettings.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnSaveSettings.Location = new System.Drawing.Point(3, 3);
			this.btnSaveSettings.Name = "btnSaveSettings";
			this.btnSaveSettings.Size = new System.Drawing.Size(67, 23);
			this.btnSaveSettings.TabIndex = 0;
			this.btnSaveSettings.Text = "OK";
			//
			//btnCancel
			//
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(76, 3);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(67, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Abbrechen";
			//
			//SettingsEditor
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(446, 656);
			this.Controls.Add(this.TableLayoutPanel1);
			this.Controls.Add(this.propGlobal);
			this.Controls.Add(this.propLocal);
			this.Controls.Add(this.lblInfo);
			this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			this.Margin = new System.Windows.Forms.Padding(2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(430, 690);
			this.Name = "SettingsEditor";
			this.Text = "MacroSheet Einstellungen";
			this.TableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		internal virtual System.Windows.Forms.Label lblInfo
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _lblInfo;
			}
            [System.Diagnostics.DebuggerNonUserCode()]
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblInfo = value;
            }
        }
		private System.Windows.Forms.Label _lblInfo;
		internal virtual System.Windows.Forms.PropertyGrid propLocal
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _propLocal;
			}
            [System.Diagnostics.DebuggerNonUserCode()]
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
				System.Windows.Forms.PropertyValueChangedEventHandler handler = changedValue_PropertyValueChanged;
                if (_propLocal != null)
                {
                    _propLocal.PropertyValueChanged -= handler;
                }

                _propLocal = value;
                if (_propLocal != null)
                {
                    _propLocal.PropertyValueChanged += handler;
                }
            }
        }
		private System.Windows.Forms.PropertyGrid _propLocal;
		internal virtual System.Windows.Forms.PropertyGrid propGlobal
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _propGlobal;
			}
            [System.Diagnostics.DebuggerNonUserCode()]
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
				System.Windows.Forms.PropertyValueChangedEventHandler handler = changedValue_PropertyValueChanged;
                if (_propGlobal != null)
                {
                    _propGlobal.PropertyValueChanged -= handler;
                }

                _propGlobal = value;
                if (_propGlobal != null)
                {
                    _propGlobal.PropertyValueChanged += handler;
                }
            }
        }
		private System.Windows.Forms.PropertyGrid _propGlobal;
		private System.Windows.Forms.TableLayoutPanel TableLayoutPanel1
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _TableLayoutPanel1;
			}
            [System.Diagnostics.DebuggerNonUserCode()]
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _TableLayoutPanel1 = value;
            }
        }
		private System.Windows.Forms.TableLayoutPanel _TableLayoutPanel1;
		private System.Windows.Forms.Button btnSaveSettings
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _btnSaveSettings;
			}
            [System.Diagnostics.DebuggerNonUserCode()]
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
				System.EventHandler handler = btnSaveSettings_Click;
                if (_btnSaveSettings != null)
                {
                    _btnSaveSettings.Click -= handler;
                }

                _btnSaveSettings = value;
                if (_btnSaveSettings != null)
                {
                    _btnSaveSettings.Click += handler;
                }
            }
        }
		private System.Windows.Forms.Button _btnSaveSettings;
		private System.Windows.Forms.Button btnCancel
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _btnCancel;
			}
            [System.Diagnostics.DebuggerNonUserCode()]
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
				System.EventHandler handler = btnCancel_Click;
                if (_btnCancel != null)
                {
                    _btnCancel.Click -= handler;
                }

                _btnCancel = value;
                if (_btnCancel != null)
                {
                    _btnCancel.Click += handler;
                }
            }
        }
		private System.Windows.Forms.Button _btnCancel;

	}

}
