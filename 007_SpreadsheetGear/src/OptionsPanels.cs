/*
 * Windows Forms option panels let a user edit formatting for a selection through a host
 * PanelContext. OptionsPanelBase holds the shared plumbing: the host reference, a lazily created
 * ErrorProvider, and busy and validating flags that gate change handling. Control events flow
 * through HandleValueChanged to HandleChange, which wraps the subclass's ApplyValue in the host's
 * BeginUpdate and EndUpdate and reports exceptions to the host instead of throwing. Commit does
 * the same around ApplyChangesCore and also sets the busy flag. AlignmentPanel and BorderPanel
 * build their controls in InitializeComponent and then hand them to binding objects;
 * ChartAreaPanel holds only an empty layout.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using SpreadsheetGear;


internal class AlignmentPanel : OptionsPanelBase {
    /// <summary>
    /// ApplyOptions passes each new model to this binding through SetModel; the binding receives
    /// every alignment control.
    /// </summary>
    private BindingBase.AlignmentBinding _panelComboBoxController;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
    private System.Windows.Forms.Label labelHorizontal;
    private System.Windows.Forms.Label labelVertical;
    private System.Windows.Forms.ListBox listBoxHorizontal;
    private System.Windows.Forms.ListBox listBoxVertical;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTextOptions;
    private System.Windows.Forms.CheckBox checkBoxMergeCells;
    private System.Windows.Forms.CheckBox checkBoxWrapText;
    private LineLabel lineLabelTextOptions;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOrientation;
    private System.Windows.Forms.NumericUpDown numericUpDownOrientCustom;
    private System.Windows.Forms.RadioButton radioButtonOrientVert;
    private System.Windows.Forms.RadioButton radioButtonOrientDown;
    private System.Windows.Forms.RadioButton radioButtonOrientUp;
    private System.Windows.Forms.RadioButton radioButtonOrientHorz;
    private LineLabel lineLabelOrientation;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOrientCustom;
    private System.Windows.Forms.Label label1;

    /// <summary>
    /// Chains to the host constructor with null, so GetHost returns null and the binding is built
    /// with a null host.
    /// </summary>
    public AlignmentPanel() :
        this( null ) {
    }

    internal AlignmentPanel( PanelContext panelMain ) :
        base( panelMain ) {

        this.InitializeComponent();

        // This must follow InitializeComponent, otherwise every control passed to the binding
        // would still be null.
        _panelComboBoxController = new BindingBase.AlignmentBinding( this.GetHost(), this, this.GetErrorProvider(), listBoxHorizontal, listBoxVertical, radioButtonOrientHorz, radioButtonOrientUp, radioButtonOrientDown, radioButtonOrientVert, numericUpDownOrientCustom, checkBoxWrapText, checkBoxMergeCells );
    }

    /// <summary>
    /// Shows only the sections the model supports, then hands the model to the binding, so the
    /// binding fills controls whose visibility is already set.
    /// </summary>
    internal void ApplyOptions( AlignmentFormatting.AlignmentModelBase aao ) {
        this.labelHorizontal.Visible = aao.HasCellLayout;
        this.labelVertical.Visible = aao.HasCellLayout;
        this.listBoxHorizontal.Visible = aao.HasCellLayout;
        this.listBoxVertical.Visible = aao.HasCellLayout;
        // Hiding the list boxes alone would still reserve the fixed 10-pixel spacer row below
        // them, so its height is zeroed to pull the orientation section up for a target without
        // horizontal and vertical alignment (a chart element).
        if ( !aao.HasCellLayout )
            this.tableLayoutPanelMain.RowStyles[2].Height = 0;

        // Only the custom angle row is hidden here; the four orientation radio buttons stay
        // visible whatever the model supports.
        this.tableLayoutPanelOrientCustom.Visible = aao.SupportsOrientation;
        this.checkBoxMergeCells.Visible = aao.CanMergeCells;
        this.checkBoxWrapText.Visible = aao.SupportsWrapText;
        // The heading shows when either check box does, so it never heads an empty row.
        this.lineLabelTextOptions.Visible = aao.CanMergeCells || aao.SupportsWrapText;
        _panelComboBoxController.SetModel( aao );
    }

    internal override string GetTitle() { return "Select alignment options"; }

    protected override void Dispose( bool disposing ) {
        if ( disposing && ( components != null ) ) {
            components.Dispose();
        }
        base.Dispose( disposing );
    }
    /// <summary>
    /// Builds an 8-row main grid: labels in row 0, list boxes in row 1, the 10-pixel spacer in row
    /// 2 that ApplyOptions can collapse, orientation heading and buttons in rows 3 and 4, a spacer
    /// in row 5, and text options in rows 6 and 7. The custom angle box is limited to -90 through
    /// 90, since the last decimal part sets the sign bit.
    /// </summary>
    private void InitializeComponent() {
    this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
    this.labelHorizontal = new System.Windows.Forms.Label();
    this.labelVertical = new System.Windows.Forms.Label();
    this.listBoxHorizontal = new System.Windows.Forms.ListBox();
    this.listBoxVertical = new System.Windows.Forms.ListBox();
    this.lineLabelTextOptions = new LineLabel();
    this.tableLayoutPanelTextOptions = new System.Windows.Forms.TableLayoutPanel();
    this.checkBoxMergeCells = new System.Windows.Forms.CheckBox();
    this.checkBoxWrapText = new System.Windows.Forms.CheckBox();
    this.lineLabelOrientation = new LineLabel();
    this.tableLayoutPanelOrientation = new System.Windows.Forms.TableLayoutPanel();
    this.radioButtonOrientVert = new System.Windows.Forms.RadioButton();
    this.radioButtonOrientDown = new System.Windows.Forms.RadioButton();
    this.radioButtonOrientUp = new System.Windows.Forms.RadioButton();
    this.radioButtonOrientHorz = new System.Windows.Forms.RadioButton();
    this.tableLayoutPanelOrientCustom = new System.Windows.Forms.TableLayoutPanel();
    this.label1 = new System.Windows.Forms.Label();
    this.numericUpDownOrientCustom = new System.Windows.Forms.NumericUpDown();
    this.tableLayoutPanelMain.SuspendLayout();
    this.tableLayoutPanelTextOptions.SuspendLayout();
    this.tableLayoutPanelOrientation.SuspendLayout();
    this.tableLayoutPanelOrientCustom.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOrientCustom)).BeginInit();
    this.SuspendLayout();
    // 
    // tableLayoutPanelMain
    // 
    this.tableLayoutPanelMain.ColumnCount = 3;
    this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
    this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
    this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
    this.tableLayoutPanelMain.Controls.Add(this.labelHorizontal, 0, 0);
    this.tableLayoutPanelMain.Controls.Add(this.labelVertical, 2, 0);
    this.tableLayoutPanelMain.Controls.Add(this.listBoxHorizontal, 0, 1);
    this.tableLayoutPanelMain.Controls.Add(this.listBoxVertical, 2, 1);
    this.tableLayoutPanelMain.Controls.Add(this.lineLabelTextOptions, 0, 6);
    this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelTextOptions, 0, 7);
    this.tableLayoutPanelMain.Controls.Add(this.lineLabelOrientation, 0, 3);
    this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOrientation, 0, 4);
    this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
    this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
    this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
    this.tableLayoutPanelMain.MinimumSize = new System.Drawing.Size(320, 220);
    this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
    this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8);
    this.tableLayoutPanelMain.RowCount = 8;
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
    this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
    this.tableLayoutPanelMain.TabIndex = 0;
    // 
    // labelHorizontal
    // 
    this.labelHorizontal.AutoSize = true;
    this.labelHorizontal.Location = new System.Drawing.Point(11, 8);
    this.labelHorizontal.Name = "labelHorizontal";
    this.labelHorizontal.Size = new System.Drawing.Size(57, 13);
    this.labelHorizontal.TabIndex = 0;
    this.labelHorizontal.Text = "&Horizontal:";
    // 
    // labelVertical
    // 
    this.labelVertical.AutoSize = true;
    this.labelVertical.Location = new System.Drawing.Point(245, 8);
    this.labelVertical.Name = "labelVertical";
    this.labelVertical.Size = new System.Drawing.Size(45, 13);
    this.labelVertical.TabIndex = 2;
    this.labelVertical.Text = "&Vertical:";
    // 
    // listBoxHorizontal
    // 
    this.listBoxHorizontal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
    this.listBoxHorizontal.FormattingEnabled = true;
    this.listBoxHorizontal.Location = new System.Drawing.Point(11, 24);
    this.listBoxHorizontal.Name = "listBoxHorizontal";
    this.listBoxHorizontal.ScrollAlwaysVisible = true;
    this.listBoxHorizontal.Size = new System.Drawing.Size(223, 108);
    this.listBoxHorizontal.TabIndex = 1;
    // 
    // listBoxVertical
    // 
    this.listBoxVertical.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
    this.listBoxVertical.FormattingEnabled = true;
    this.listBoxVertical.Location = new System.Drawing.Point(245, 24);
    this.listBoxVertical.Name = "listBoxVertical";
    this.listBoxVertical.ScrollAlwaysVisible = true;
    this.listBoxVertical.Size = new System.Drawing.Size(224, 108);
    this.listBoxVertical.TabIndex = 3;
    // 
    // lineLabelTextOptions
    // 
    this.tableLayoutPanelMain.SetColumnSpan(this.lineLabelTextOptions, 3);
    this.lineLabelTextOptions.Dock = System.Windows.Forms.DockStyle.Top;
    this.lineLabelTextOptions.Location = new System.Drawing.Point(11, 245);
    this.lineLabelTextOptions.Name = "lineLabelTextOptions";
    this.lineLabelTextOptions.Size = new System.Drawing.Size(458, 15);
    this.lineLabelTextOptions.TabIndex = 6;
    this.lineLabelTextOptions.TabStop = false;
    this.lineLabelTextOptions.Text = "Text options";
    // 
    // tableLayoutPanelTextOptions
    // 
    this.tableLayoutPanelTextOptions.AutoSize = true;
    this.tableLayoutPanelTextOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.tableLayoutPanelTextOptions.ColumnCount = 2;
    this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelTextOptions, 3);
    this.tableLayoutPanelTextOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.tableLayoutPanelTextOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.tableLayoutPanelTextOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
    this.tableLayoutPanelTextOptions.Controls.Add(this.checkBoxMergeCells, 0, 0);
    this.tableLayoutPanelTextOptions.Controls.Add(this.checkBoxWrapText, 0, 0);
    this.tableLayoutPanelTextOptions.Location = new System.Drawing.Point(11, 266);
    this.tableLayoutPanelTextOptions.Name = "tableLayoutPanelTextOptions";
    this.tableLayoutPanelTextOptions.RowCount = 1;
    this.tableLayoutPanelTextOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelTextOptions.Size = new System.Drawing.Size(164, 23);
    this.tableLayoutPanelTextOptions.TabIndex = 7;
    // 
    // checkBoxMergeCells
    // 
    this.checkBoxMergeCells.AutoSize = true;
    this.checkBoxMergeCells.Location = new System.Drawing.Point(81, 3);
    this.checkBoxMergeCells.Name = "checkBoxMergeCells";
    this.checkBoxMergeCells.Size = new System.Drawing.Size(80, 17);
    this.checkBoxMergeCells.TabIndex = 1;
    this.checkBoxMergeCells.Text = "&Merge cells";
    this.checkBoxMergeCells.UseVisualStyleBackColor = true;
    // 
    // checkBoxWrapText
    // 
    this.checkBoxWrapText.AutoSize = true;
    this.checkBoxWrapText.Location = new System.Drawing.Point(3, 3);
    this.checkBoxWrapText.Name = "checkBoxWrapText";
    this.checkBoxWrapText.Size = new System.Drawing.Size(72, 17);
    this.checkBoxWrapText.TabIndex = 0;
    this.checkBoxWrapText.Text = "&Wrap text";
    this.checkBoxWrapText.UseVisualStyleBackColor = true;
    // 
    // lineLabelOrientation
    // 
    this.tableLayoutPanelMain.SetColumnSpan(this.lineLabelOrientation, 3);
    this.lineLabelOrientation.Dock = System.Windows.Forms.DockStyle.Top;
    this.lineLabelOrientation.Location = new System.Drawing.Point(11, 148);
    this.lineLabelOrientation.Name = "lineLabelOrientation";
    this.lineLabelOrientation.Size = new System.Drawing.Size(458, 15);
    this.lineLabelOrientation.TabIndex = 4;
    this.lineLabelOrientation.TabStop = false;
    this.lineLabelOrientation.Text = "Orientation";
    // 
    // tableLayoutPanelOrientation
    // 
    this.tableLayoutPanelOrientation.AutoSize = true;
    this.tableLayoutPanelOrientation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.tableLayoutPanelOrientation.ColumnCount = 4;
    this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelOrientation, 3);
    this.tableLayoutPanelOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.tableLayoutPanelOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.tableLayoutPanelOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.tableLayoutPanelOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.tableLayoutPanelOrientation.Controls.Add(this.radioButtonOrientHorz, 0, 0);
    this.tableLayoutPanelOrientation.Controls.Add(this.radioButtonOrientDown, 2, 0);
    this.tableLayoutPanelOrientation.Controls.Add(this.radioButtonOrientUp, 1, 0);
    this.tableLayoutPanelOrientation.Controls.Add(this.radioButtonOrientVert, 3, 0);
    this.tableLayoutPanelOrientation.Controls.Add(this.tableLayoutPanelOrientCustom, 0, 2);
    this.tableLayoutPanelOrientation.Location = new System.Drawing.Point(11, 169);
    this.tableLayoutPanelOrientation.Name = "tableLayoutPanelOrientation";
    this.tableLayoutPanelOrientation.RowCount = 3;
    this.tableLayoutPanelOrientation.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelOrientation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
    this.tableLayoutPanelOrientation.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelOrientation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
    this.tableLayoutPanelOrientation.Size = new System.Drawing.Size(294, 60);
    this.tableLayoutPanelOrientation.TabIndex = 5;
    // 
    // radioButtonOrientVert
    // 
    this.radioButtonOrientVert.AutoSize = true;
    this.radioButtonOrientVert.Location = new System.Drawing.Point(231, 3);
    this.radioButtonOrientVert.Name = "radioButtonOrientVert";
    this.radioButtonOrientVert.Size = new System.Drawing.Size(60, 17);
    this.radioButtonOrientVert.TabIndex = 3;
    this.radioButtonOrientVert.TabStop = true;
    this.radioButtonOrientVert.Text = "V&ertical";
    this.radioButtonOrientVert.UseVisualStyleBackColor = true;
    // 
    // radioButtonOrientDown
    // 
    this.radioButtonOrientDown.AutoSize = true;
    this.radioButtonOrientDown.Location = new System.Drawing.Point(149, 3);
    this.radioButtonOrientDown.Name = "radioButtonOrientDown";
    this.radioButtonOrientDown.Size = new System.Drawing.Size(76, 17);
    this.radioButtonOrientDown.TabIndex = 2;
    this.radioButtonOrientDown.TabStop = true;
    this.radioButtonOrientDown.Text = "&Downward";
    this.radioButtonOrientDown.UseVisualStyleBackColor = true;
    // 
    // radioButtonOrientUp
    // 
    this.radioButtonOrientUp.AutoSize = true;
    this.radioButtonOrientUp.Location = new System.Drawing.Point(81, 3);
    this.radioButtonOrientUp.Name = "radioButtonOrientUp";
    this.radioButtonOrientUp.Size = new System.Drawing.Size(62, 17);
    this.radioButtonOrientUp.TabIndex = 1;
    this.radioButtonOrientUp.TabStop = true;
    this.radioButtonOrientUp.Text = "Upw&ard";
    this.radioButtonOrientUp.UseVisualStyleBackColor = true;
    // 
    // radioButtonOrientHorz
    // 
    this.radioButtonOrientHorz.AutoSize = true;
    this.radioButtonOrientHorz.Location = new System.Drawing.Point(3, 3);
    this.radioButtonOrientHorz.Name = "radioButtonOrientHorz";
    this.radioButtonOrientHorz.Size = new System.Drawing.Size(72, 17);
    this.radioButtonOrientHorz.TabIndex = 0;
    this.radioButtonOrientHorz.TabStop = true;
    this.radioButtonOrientHorz.Text = "H&orizontal";
    this.radioButtonOrientHorz.UseVisualStyleBackColor = true;
    // 
    // tableLayoutPanelOrientCustom
    // 
    this.tableLayoutPanelOrientCustom.AutoSize = true;
    this.tableLayoutPanelOrientCustom.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.tableLayoutPanelOrientCustom.ColumnCount = 2;
    this.tableLayoutPanelOrientation.SetColumnSpan(this.tableLayoutPanelOrientCustom, 4);
    this.tableLayoutPanelOrientCustom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.tableLayoutPanelOrientCustom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.tableLayoutPanelOrientCustom.Controls.Add(this.label1, 0, 0);
    this.tableLayoutPanelOrientCustom.Controls.Add(this.numericUpDownOrientCustom, 1, 0);
    this.tableLayoutPanelOrientCustom.Location = new System.Drawing.Point(3, 31);
    this.tableLayoutPanelOrientCustom.Name = "tableLayoutPanelOrientCustom";
    this.tableLayoutPanelOrientCustom.RowCount = 1;
    this.tableLayoutPanelOrientCustom.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelOrientCustom.Size = new System.Drawing.Size(136, 26);
    this.tableLayoutPanelOrientCustom.TabIndex = 4;
    // 
    // label1
    // 
    this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
    this.label1.AutoSize = true;
    this.label1.Location = new System.Drawing.Point(3, 6);
    this.label1.Name = "label1";
    this.label1.Size = new System.Drawing.Size(74, 13);
    this.label1.TabIndex = 0;
    this.label1.Text = "C&ustom angle:";
    // 
    // numericUpDownOrientCustom
    // 
    this.numericUpDownOrientCustom.Location = new System.Drawing.Point(83, 3);
    this.numericUpDownOrientCustom.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
    this.numericUpDownOrientCustom.Minimum = new decimal(new int[] {
            90,
            0,
            0,
            -2147483648});
    this.numericUpDownOrientCustom.Name = "numericUpDownOrientCustom";
    this.numericUpDownOrientCustom.Size = new System.Drawing.Size(50, 20);
    this.numericUpDownOrientCustom.TabIndex = 1;
    // 
    // PanelAlignment
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.Controls.Add(this.tableLayoutPanelMain);
    this.Name = "PanelAlignment";
    this.Size = new System.Drawing.Size(480, 480);
    this.tableLayoutPanelMain.ResumeLayout(false);
    this.tableLayoutPanelMain.PerformLayout();
    this.tableLayoutPanelTextOptions.ResumeLayout(false);
    this.tableLayoutPanelTextOptions.PerformLayout();
    this.tableLayoutPanelOrientation.ResumeLayout(false);
    this.tableLayoutPanelOrientation.PerformLayout();
    this.tableLayoutPanelOrientCustom.ResumeLayout(false);
    this.tableLayoutPanelOrientCustom.PerformLayout();
    ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOrientCustom)).EndInit();
    this.ResumeLayout(false);
    }
}
/// <summary>
/// Base for every options panel, giving each one the same host access, error display and guarded
/// change and commit paths.
/// </summary>
internal class OptionsPanelBase : System.Windows.Forms.UserControl {
    private PanelContext _panelMain;
    private System.Windows.Forms.ErrorProvider _errorProvider;
    /// <summary>
    /// True only while Commit runs; HandleChange returns at once while it is set.
    /// </summary>
    private bool _updating;
    /// <summary>
    /// True only while ValidateInput runs; Commit returns without applying anything while it is
    /// set.
    /// </summary>
    private bool _validating;
    
    public OptionsPanelBase() {
        } // OptionsPanelBase

    internal OptionsPanelBase( PanelContext panelMain ) {
        _panelMain = panelMain;
        } // OptionsPanelBase

    internal Validator GetValidator() { return GetCommandManager().ActiveValidator; }
    internal SpreadsheetGear.Commands.CommandManager GetCommandManager() { return GetHost().GetCommandManager(); } // GetCommandManager
    internal virtual System.Windows.Forms.IButtonControl GetDefaultButton() { return null; }
    /// <summary>
    /// Creates the provider on first call with this panel as its container and returns that same
    /// instance afterward; Dispose frees it only if it was created.
    /// </summary>
    internal System.Windows.Forms.ErrorProvider GetErrorProvider()
        {
        if ( _errorProvider == null )
            {
            _errorProvider = new System.Windows.Forms.ErrorProvider();
            ((System.ComponentModel.ISupportInitialize)(_errorProvider)).BeginInit();
            _errorProvider.ContainerControl = this;
            ((System.ComponentModel.ISupportInitialize)(_errorProvider)).EndInit();
            }
        return _errorProvider;
        } // GetErrorProvider
    internal bool IsBusy() { return _updating; }
    internal void SetBusy( bool value ) { _updating = value; }
    internal virtual PanelKind GetPanelMode() { return PanelKind.None; }
    internal ContextMenuItems GetSelection() { return GetHost().ContextMenuItems; }
    internal virtual string GetTitle() { return null; }
    internal PanelContext GetHost() { return _panelMain; }
    internal bool IsValidating() { return _validating; }
    internal virtual void HandleAction( object sender, ActionArgs e ) {
        }
    internal ControlBinding CreateControlBinding( System.Windows.Forms.Control control, bool exceptionFree ) {
        return CreatePairBinding( control, control, exceptionFree );
    }
    /// <summary>
    /// Wires ValidateInput as the validation handler and HandleValueChanged as the change handler,
    /// so a bound control's edits reach the IsValid and ApplyValue overrides.
    /// </summary>
    internal ControlBinding CreatePairBinding( System.Windows.Forms.Control control1, System.Windows.Forms.Control control2, bool exceptionFree ) {
        return new ControlBinding(GetHost(), GetErrorProvider(), control1, control2, new CancelEventHandler(ValidateInput), new EventHandlerAdapter(HandleValueChanged), exceptionFree );
        } // CreatePairBinding
        
    /// <summary>
    /// Unlike CreatePairBinding, this routes actions to HandleAction rather than to ValidateInput,
    /// and passes the minimum to maximum range to the validator.
    /// </summary>
    internal InputValidator CreateSliderBinding( System.Windows.Forms.Control control, ValidationRules exceptionKind, double minimum, double maximum) {
        return new InputValidator( GetHost(), GetErrorProvider(), control, control, new ActionHandlerWithArgs(HandleAction), new EventHandlerAdapter(HandleValueChanged ), exceptionKind, minimum, maximum );
        }

    protected override void Dispose( bool disposing ) {
        if ( disposing && ( _errorProvider != null ) ) {
            _errorProvider.Dispose();
        }
        base.Dispose( disposing );
    }
    internal virtual void OnComboDropDown(object sender, System.EventArgs e) {
        // LimitDropDownItems attaches this handler to every combo box it limits, so the list width
        // is fitted each time it drops down.
        SpreadsheetUiHelpers.FitComboDropDownWidth( sender as System.Windows.Forms.ComboBox, null, 320 );
        }
    internal virtual void RefreshEnabled() {
        // The panel is disabled for as long as a cell of the active window is being edited.
        Enabled = !GetHost().IsEditing; 
        } // RefreshEnabled
    /// <summary>
    /// Commands whose type full name contains that namespace get UseIntegration set before running;
    /// every other command runs unchanged. Returns the command manager's result.
    /// </summary>
    internal bool ExecuteCommand( SpreadsheetGear.Commands.Command command ) {
        if ( command.GetType().FullName.Contains( "SpreadsheetGear.Windows.Controls" ) )
            command.UseIntegration = true;
        return GetCommandManager().Execute(command); 
        }
    internal void BeginOperation() {
        GetHost().BeginUpdate(); 
        } // BeginOperation
    internal void LimitDropDownItems( System.Windows.Forms.ListControl listControl, int maxDropDownItems ) {
        System.Windows.Forms.ComboBox cb = listControl as System.Windows.Forms.ComboBox;
        if(cb != null) {
            cb.MaxDropDownItems = maxDropDownItems;
            cb.DropDown += new System.EventHandler(this.OnComboDropDown);
            }
        } // LimitDropDownItems
    /// <summary>
    /// Order: skip if validating, set busy, begin host update, apply, refresh enabled state.
    /// Because busy is set, a value-changed event raised while ApplyChangesCore writes to a control
    /// reaches HandleChange and returns without calling ApplyValue again. The finally block clears
    /// busy and ends the update even after a reported error.
    /// </summary>
    internal virtual void Commit() {
        if ( IsValidating() )
            return;
        _updating = true;
        BeginOperation();
        try {
            ApplyChangesCore();
            RefreshEnabled();
        }
        catch( System.Exception ex ) {
            GetHost().ReportError( ex );
            }
        finally {
            _updating = false;
            EndOperation();
            }
        }
    internal virtual void ApplyChangesCore() {
        }
    /// <summary>
    /// CreateCommandPrint takes a list, so the single item goes into a one-element list.
    /// </summary>
    internal void PrintItem( IPrintable printable, bool draft, bool entireWorkbook ) {
        System.Collections.Generic.List<IPrintable> printables = new System.Collections.Generic.List<IPrintable>( 1 );
        printables.Add( printable );
        ExecuteCommand( GetCommandManager().CreateCommandPrint( printables, draft, entireWorkbook ) );
        }
    internal void EndOperation() { 
        GetHost().EndUpdate(); 
        } // EndOperation
    /// <summary>
    /// Skipped while Commit is running. Otherwise ApplyValue runs inside one host update, and any
    /// exception goes to the host's ReportError instead of escaping the event handler.
    /// </summary>
    internal void HandleChange(object sender) { 
        if ( IsBusy() ) return; 
        BeginOperation(); 
        try {
            ApplyValue( sender ); 
            RefreshEnabled();
        }
        catch( System.Exception ex ) {
            GetHost().ReportError( ex );
            }
        finally {
            EndOperation();
            }
        }
    internal virtual void ApplyValue(object sender) {
        }
    internal void HandleValueChanged( object sender, System.EventArgs e) { HandleChange( sender ); }
    /// <summary>
    /// A false IsValid sets e.Cancel, which under Windows Forms validation keeps focus on the
    /// control. If IsValid throws, the error is reported and e.Cancel keeps its prior value.
    /// </summary>
    internal void ValidateInput(object sender, System.ComponentModel.CancelEventArgs e) {
        _validating = true;

        BeginOperation();
        try {
            e.Cancel = IsValid( sender ) == false; 
        }
        catch( System.Exception ex ) {
            GetHost().ReportError( ex );
            }
        finally {
            _validating = false;
            EndOperation();
            }
        }
    /// <summary>
    /// The default accepts every input; panels override it to reject values.
    /// </summary>
    internal virtual bool IsValid(object sender) { 
        return true;
    }
    
}
/// <summary>
/// Passes the style picker and color list to BorderCommandBinding, which owns loading and applying
/// border values.
/// </summary>
internal class BorderPanel : OptionsPanelBase {
    private BindingBase.BorderCommandBinding _borderController;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
    private System.Windows.Forms.Label labelStyle;
    private System.Windows.Forms.Label labelColor;
    private BorderStylePicker borderPickerStyle;
    private ColorPaletteList themeColorPickerColor;

    public BorderPanel() :
        this( null ) {
    }

    internal BorderPanel( PanelContext panelMain ) : base( panelMain ) {
        this.InitializeComponent();

        _borderController = new BindingBase.BorderCommandBinding( this.GetHost(), this, borderPickerStyle, themeColorPickerColor );
    }

    /// <summary>
    /// Rebinds the controls to the given options and edge set; the binding does all of the work.
    /// </summary>
    internal void ApplyBorderOptions( BorderFormatting.BorderOptions abo, BorderEdges axf) {
        _borderController.Bind( abo, axf );
    }

    internal override string GetTitle() { return "Select border options"; }

    protected override void Dispose( bool disposing ) {
        if ( disposing && ( components != null ) ) {
            components.Dispose();
        }
        base.Dispose( disposing );
    }
    private void InitializeComponent() {
        this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.labelColor = new System.Windows.Forms.Label();
        this.labelStyle = new System.Windows.Forms.Label();
        this.borderPickerStyle = new BorderStylePicker();
        this.themeColorPickerColor = new ColorPaletteList();
        this.tableLayoutPanelMain.SuspendLayout();
        this.SuspendLayout();
        // 
        // tableLayoutPanelMain
        // 
        this.tableLayoutPanelMain.AutoSize = true;
        this.tableLayoutPanelMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelMain.ColumnCount = 3;
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelMain.Controls.Add(this.labelColor, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.labelStyle, 2, 0);
        this.tableLayoutPanelMain.Controls.Add(this.borderPickerStyle, 2, 1);
        this.tableLayoutPanelMain.Controls.Add(this.themeColorPickerColor, 0, 1);
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8);
        this.tableLayoutPanelMain.RowCount = 2;
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        this.tableLayoutPanelMain.Size = new System.Drawing.Size(375, 208);
        this.tableLayoutPanelMain.TabIndex = 0;
        // 
        // labelColor
        // 
        this.labelColor.AutoSize = true;
        this.labelColor.Location = new System.Drawing.Point(11, 8);
        this.labelColor.Name = "labelColor";
        this.labelColor.Size = new System.Drawing.Size(34, 13);
        this.labelColor.TabIndex = 0;
        this.labelColor.Text = "&Color:";
        // 
        // labelStyle
        // 
        this.labelStyle.AutoSize = true;
        this.labelStyle.Location = new System.Drawing.Point(214, 8);
        this.labelStyle.Name = "labelStyle";
        this.labelStyle.Size = new System.Drawing.Size(54, 13);
        this.labelStyle.TabIndex = 2;
        this.labelStyle.Text = "Line &style:";
        // 
        // borderPickerStyle
        // 
        this.borderPickerStyle.Location = new System.Drawing.Point(214, 24);
        this.borderPickerStyle.Name = "borderPickerStyle";
        this.borderPickerStyle.Size = new System.Drawing.Size(150, 79);
        this.borderPickerStyle.TabIndex = 3;
        // 
        // themeColorPickerColor
        // 
        this.themeColorPickerColor.Location = new System.Drawing.Point(11, 24);
        this.themeColorPickerColor.Name = "themeColorPickerColor";
        this.themeColorPickerColor.Size = new System.Drawing.Size(187, 173);
        this.themeColorPickerColor.TabIndex = 4;
        this.themeColorPickerColor.Text = "themeColorPicker1";
        // 
        // PanelBorders
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "PanelBorders";
        this.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.ResumeLayout(false);
        this.tableLayoutPanelMain.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
/// <summary>
/// Holds only an empty layout; its ApplyChangesCore and ApplyValue do nothing, so Commit and
/// HandleChange only bracket a host update and refresh the enabled state.
/// </summary>
internal class ChartAreaPanel : OptionsPanelBase {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;

    public ChartAreaPanel() :
        this( null ) {
    }

    internal ChartAreaPanel( PanelContext panelMain ) : base( panelMain ) {
        InitializeComponent();
    }

    internal override void ApplyChangesCore() {
        }

    internal override void ApplyValue(object sender) {
        }

    internal override string GetTitle() { return "Select chart area options"; }

    protected override void Dispose( bool disposing ) {
        if ( disposing && ( components != null ) ) {
            components.Dispose();
        }
        base.Dispose( disposing );
    }
    private void InitializeComponent() {
        this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.SuspendLayout();
        // 
        // tableLayoutPanelMain
        // 
        this.tableLayoutPanelMain.ColumnCount = 1;
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
        this.tableLayoutPanelMain.RowCount = 1;
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.TabIndex = 0;
        // 
        // PanelChartArea
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "PanelChartArea";
        this.Size = new System.Drawing.Size(480, 480);
        this.ResumeLayout(false);
    }
}
