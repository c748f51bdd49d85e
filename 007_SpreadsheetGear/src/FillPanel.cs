/// <summary>
/// Windows Forms options panel that shows and edits the fill of a shape selection as none, solid,
/// gradient or automatic. ApplyChangesCore reads the selection's fill format and sets the radio
/// buttons, the solid color and transparency controls, and the gradient preset, type, direction,
/// angle and stop controls, then shows only the matching sub-panel. ApplyValue goes the other way:
/// it gets a command and target from the selection, picks a target setter from the checked radio
/// button and from the control that raised the change, and executes the command. The gradientStops
/// list and pendingStopIndex carry state between the two paths, so the refresh that follows an
/// added or deleted stop can select the intended stop.
/// </summary>
internal class FillPanel : OptionsPanelBase
{
    // Fields...
    private FillCommandContainer.ShapeSelection selection;
    /// <summary>
    /// Binds the gradient angle up-down to the range 0 to 360. ApplyChangesCore sets its text on
    /// refresh, and GetAngle reads its value.
    /// </summary>
    private InputValidator angleValidator;
    /// <summary>
    /// Binds the stop position up-down to the range 0 to 100. The fill stores positions as
    /// fractions, so values are multiplied by 100 for display and divided by 100 when applied.
    /// </summary>
    private InputValidator positionValidator;
    /// <summary>
    /// Holds the stops (position, color, transparency) read during the last gradient refresh, or
    /// none if that fill had no stops. It is handed to the direction picker, and it is reapplied
    /// when the Gradient radio button is chosen.
    /// </summary>
    private System.Collections.Generic.List<FillTypes.GradientStop> gradientStops;
    /// <summary>
    /// Holds the stop index that the next gradient refresh should select after an Add or Delete. A
    /// value of -1 means the combo box's own selection is used; each gradient refresh resets it to
    /// -1.
    /// </summary>
    private int pendingStopIndex;
    /// <summary>
    /// Designer component container, disposed in Dispose.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelFillType;
    private System.Windows.Forms.RadioButton radioButtonFillNoFill;
    private System.Windows.Forms.RadioButton radioButtonFillSolid;
    private System.Windows.Forms.RadioButton radioButtonFillGradient;
    /// <summary>
    /// Hidden unless the selection reports a chart fill (see SetSelection).
    /// </summary>
    private System.Windows.Forms.RadioButton radioButtonFillAuto;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelGradient;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelGradientOptions;
    private System.Windows.Forms.Label labelGradientType;
    private System.Windows.Forms.ComboBox comboBoxGradientType;
    private System.Windows.Forms.Label labelGradientDirection;
    private System.Windows.Forms.Label labelGradientAngle;
    private System.Windows.Forms.NumericUpDown numericUpDownGradientAngle;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelGradientStops;
    /// <summary>
    /// Lists "Stop 1", "Stop 2" and so on for the current stops. Its selected index is the stop
    /// that position, color, transparency and Delete act on.
    /// </summary>
    private System.Windows.Forms.ComboBox comboBoxGradientStops;
    /// <summary>
    /// Range 0 to 100 (set in InitializeComponent), read as a percentage and divided by 100 to get
    /// a fraction.
    /// </summary>
    private System.Windows.Forms.TrackBar trackBarGradientStopTransparency;
    private System.Windows.Forms.Label labelGradientStopTransparency;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelGradientStopButtons;
    private System.Windows.Forms.Button buttonGradientStopAdd;
    private System.Windows.Forms.Button buttonGradientStopDelete;
    private System.Windows.Forms.Label labelGradientStopColor;
    private ColorSelector colorPickerGradientStop;
    private System.Windows.Forms.Label labelGradientStopPosition;
    private System.Windows.Forms.NumericUpDown numericUpDownGradientStopPosition;
    private LineLabel lineLabelGradientStops;
    private LineLabel lineLabelGradientOptions;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSolid;
    /// <summary>
    /// Same 0-to-100 percentage scale as the stop transparency track bar.
    /// </summary>
    private System.Windows.Forms.TrackBar trackBarSolidTransparency;
    private System.Windows.Forms.Label labelSolidTransparency;
    private System.Windows.Forms.Label labelSolidColor;
    private LineLabel lineLabelSolidOptions;
    private ColorSelector colorPickerSolid;
    private System.Windows.Forms.Label labelGradientPreset;
    private GradientPresetPicker gradientPresetPicker;
    private GradientDirectionPicker gradientDirectionPicker;
    
    // Constructors...
    public FillPanel() : this(null)
    {
    }
    
    /// <summary>
    /// InitializeComponent runs first because every later step uses the controls it creates.
    /// </summary>
    internal FillPanel(PanelContext context) : base(context)
    {
        this.InitializeComponent();
        // Fills the type combo with display texts. GetGradientStyle parses the combo's Text back
        // into a style, so these texts are what it receives.
        SpreadsheetUiHelpers.ReplaceListItems(this.comboBoxGradientType, SpreadsheetUiHelpers.GradientTypeTexts(SpreadsheetUiHelpers.GradientTypeList));
        // Neither color picker offers automatic or none entries, so a fill color is always a
        // concrete choice or left unselected.
        this.colorPickerSolid.SetShowAutomatic(false);
        this.colorPickerSolid.SetShowNone(false);
        this.colorPickerGradientStop.SetShowAutomatic(false);
        this.colorPickerGradientStop.SetShowNone(false);
        // The up-downs are bound through validators, so later code reads and writes their values
        // through angleValidator and positionValidator rather than through the controls directly.
        this.angleValidator = this.CreateSliderBinding(this.numericUpDownGradientAngle, ValidationRules.Ranged, 0.0, 360.0);
        this.positionValidator = this.CreateSliderBinding(this.numericUpDownGradientStopPosition, ValidationRules.Ranged, 0.0, 100.0);
        // Starts with no pending stop index, so the first gradient refresh uses the combo
        // selection.
        this.pendingStopIndex = -1;
        this.gradientStops = new System.Collections.Generic.List<FillTypes.GradientStop>();
    }
    
    // Other methods...
    internal override void RefreshEnabled()
    {
        // The whole panel is disabled whenever the selection reports that its command cannot run.
        this.Enabled = this.selection.CanExecute();
    }

    /// <summary>
    /// Stores the selection that every later refresh and apply reads from.
    /// </summary>
    internal void SetSelection(FillCommandContainer.ShapeSelection shapeSelection)
    {
        this.selection = shapeSelection;
        // The Automatic option is offered only for chart fills and is hidden for other shapes.
        this.radioButtonFillAuto.Visible = shapeSelection.IsChartFill();
        // Commit runs last, after the new selection is in place.
        base.Commit();
    }

    internal override void ApplyChangesCore()
    {
        // fillKind starts at Value4. The radio block at the end treats Value4 as nothing checked
        // and every radio button disabled. It stays Value4 when there is no target, when the fill
        // is undefined, or when a visible fill is neither gradient nor solid.
        var fillKind = SearchScope.Value4;
        if (this.selection.HasTarget())
        {
            SpreadsheetGear.Shapes.IFillFormat fill;
            bool isAutomatic, isDefined;
            // isDefined gates everything below; isAutomatic wins over the fill's own visibility
            // and type.
            this.selection.GetFillFormat(out fill, out isAutomatic, out isDefined);
            if (isDefined)
            {
                if (isAutomatic)
                    fillKind = SearchScope.Value0;
                else if (fill.Visible)
                {
                    // Only Gradient and Solid fills load option values; other visible types keep
                    // fillKind at Value4.
                    switch (fill.Type)
                    {
                        case SpreadsheetGear.Shapes.FillType.Gradient:
                            fillKind = SearchScope.Value2;
                            IGradientFillFormat gradientFill = (IGradientFillFormat)fill;
                            SpreadsheetGear.Shapes.PresetGradientType preset;
                            var hasPreset = true;
                            var presetEnabled = true;
                            bool hasStyle;
                            FillTypes.GradientStyle style;
                            bool showDirection;
                            bool directionEnabled;
                            double angle;
                            bool hasAngle;
                            var styleEnabled = true;
                            var variant = FillTypes.GradientVariant.Default;
                            var directionKind = ToggleKind.Value0;
                            var angleEnabled = false;
                            // Without a gradient, the preset is cleared, the type combo shows
                            // blank, and direction and angle are disabled.
                            if (gradientFill.HasGradient)
                            {
                                preset = fill.PresetGradientType;
                                // A Mixed preset has no single entry to show, so hasPreset turns
                                // false and the picker is cleared below.
                                hasPreset = preset != SpreadsheetGear.Shapes.PresetGradientType.Mixed;
                                presetEnabled = true;
                                style = gradientFill.GradientStyle3();
                                hasStyle = true;
                                styleEnabled = true;
                                variant = gradientFill.GradientVariant;
                                // Linear gradients are steered by an angle (ToggleKind Value0);
                                // all other styles use a variant (Value1).
                                directionKind = style == FillTypes.GradientStyle.Linear ? ToggleKind.Value0 : ToggleKind.Value1;
                                // Direction is shown and enabled only for Linear, Circle and Rect,
                                // and the angle only for Linear. For example, a Circle style gives
                                // directionKind Value1, an enabled direction picker, a disabled
                                // angle box and a blank angle text.
                                showDirection = (directionEnabled = (style == FillTypes.GradientStyle.Linear || style == FillTypes.GradientStyle.Circle || style == FillTypes.GradientStyle.Rect));
                                angleEnabled = (style == FillTypes.GradientStyle.Linear);
                                angle = gradientFill.Angle;
                                hasAngle = angleEnabled;
                            }
                            else
                            {
                                // hasPreset is false here, so this preset value is never shown.
                                preset = SpreadsheetGear.Shapes.PresetGradientType.Brass;
                                hasPreset = false;
                                presetEnabled = true;
                                style = FillTypes.GradientStyle.Linear;
                                hasStyle = false;
                                styleEnabled = true;
                                variant = FillTypes.GradientVariant.Default;
                                directionKind = ToggleKind.Value0;
                                showDirection = false;
                                directionEnabled = false;
                                angle = 0.0;
                                hasAngle = false;
                                angleEnabled = false;
                            }
                            // Stop values default to empty and disabled and are filled in only
                            // when the fill carries stops.
                            var stopIndex = 0;
                            var hasStopIndex = false;
                            var stopsEnabled = false;
                            var canAddStop = false;
                            var canDeleteStop = false;
                            var stopPosition = 0.0;
                            var hasStopPosition = false;
                            var stopPositionEnabled = false;
                            ThemeColor2 stopColor = null;
                            var hasStopColor = false;
                            var stopColorEnabled = false;
                            var stopTransparency = 0.0;
                            var hasStopTransparency = false;
                            var stopTransparencyEnabled = false;
                            // When IsTextured is true the stops are read into gradientStops and
                            // the combo. Otherwise every stop control is disabled and blanked, and
                            // the cached list is emptied.
                            if (gradientFill.IsTextured)
                            {
                                // The index recorded by the last Add or Delete takes precedence;
                                // otherwise the user's current combo selection is kept, even if it
                                // is -1.
                                stopIndex = this.pendingStopIndex != -1 ? this.pendingStopIndex : this.comboBoxGradientStops.SelectedIndex;
                                hasStopIndex = true;
                                stopsEnabled = true;
                                var stops = fill.GradientStops;
                                var stopCount = stops.Count;
                                // The cache is rebuilt from scratch on each refresh so it matches
                                // the fill's current stop count.
                                this.gradientStops.Clear();
                                this.gradientStops.Capacity = stopCount;
                                var stopNames = new System.Collections.Generic.List<string>();
                                for (var i = 0; i < stopCount; i++)
                                {
                                    var stop = stops[i];
                                    var color = ((IShapeColorFormat)stop.Color).ForeColor;
                                    var position = stop.Position;
                                    var transparency = stop.Transparency;
                                    this.gradientStops.Add(FillTypes.GradientStop.Create(position, color, transparency));
                                    // Display names are 1-based, while the list and combo indices
                                    // are 0-based.
                                    stopNames.Add("Stop " + (i + 1));
                                }
                                SpreadsheetUiHelpers.ReplaceListItems(this.comboBoxGradientStops, stopNames);
                                // Clamps the index to a valid stop. With 3 stops, -1 becomes 0 and
                                // 5 becomes 2.
                                if (stopIndex < 0)
                                    stopIndex = 0;
                                else if (stopIndex >= stopCount)
                                    stopIndex = stopCount - 1;
                                // Add is allowed only below 10 stops and Delete only above 2, so
                                // these buttons keep the count between 2 and 10.
                                canAddStop = stopCount < 10;
                                canDeleteStop = stopCount > 2;
                                var currentStop = stops[stopIndex];
                                var currentColor = currentStop.Color;
                                var currentColorFormat = (IShapeColorFormat)currentColor;
                                stopPosition = currentStop.Position;
                                hasStopPosition = (stopPositionEnabled = true);
                                stopColor = currentColorFormat.ForeColor;
                                // The stop color shows as selected only when its scheme color is
                                // defined; otherwise the picker is cleared.
                                hasStopColor = currentColor.SchemeColorDefined;
                                stopColorEnabled = true;
                                stopTransparency = currentStop.Transparency;
                                hasStopTransparency = (stopTransparencyEnabled = true);
                            }
                            else
                            {
                                stopIndex = 0;
                                hasStopIndex = false;
                                stopsEnabled = false;
                                canAddStop = false;
                                canDeleteStop = false;
                                stopPosition = 0.0;
                                hasStopPosition = false;
                                stopPositionEnabled = false;
                                stopColor = null;
                                hasStopColor = false;
                                stopColorEnabled = false;
                                stopTransparency = 0.0;
                                hasStopTransparency = false;
                                stopTransparencyEnabled = false;
                                this.gradientStops.Clear();
                            }
                            // Every value is computed by this point, and the controls are updated
                            // in one pass. Each label's Enabled follows its control.
                            this.labelGradientPreset.Enabled = (this.gradientPresetPicker.Enabled = presetEnabled);
                            if (hasPreset)
                                this.gradientPresetPicker.SetPreset(preset);
                            else
                                this.gradientPresetPicker.ClearSelection();
                            // A style is selected by its display text, the reverse of the parse in
                            // GetGradientStyle. With no style, SelectedIndex -1 leaves the combo
                            // blank.
                            this.labelGradientType.Enabled = (this.comboBoxGradientType.Enabled = styleEnabled);
                            if (hasStyle)
                                this.comboBoxGradientType.Text = SpreadsheetUiHelpers.GradientTypeText(style);
                            else
                                this.comboBoxGradientType.SelectedIndex = -1;
                            // Runs after gradientStops has been rebuilt, so the picker receives
                            // the stops just read.
                            this.gradientDirectionPicker.Configure(directionKind, style, this.gradientStops);
                            this.labelGradientDirection.Enabled = (this.gradientDirectionPicker.Enabled = directionEnabled);
                            if (showDirection)
                            {
                                // Only the value matching the picker's kind is pushed: the angle
                                // for Value0, the variant for Value1.
                                switch (directionKind)
                                {
                                    case ToggleKind.Value0:
                                        this.gradientDirectionPicker.SetAngle(angle);
                                        break;
                                    case ToggleKind.Value1:
                                        this.gradientDirectionPicker.SetVariant(variant);
                                        break;
                                }
                            }
                            else
                                this.gradientDirectionPicker.ClearSelection();
                            // The angle box's text is blank whenever the style is not Linear.
                            this.labelGradientAngle.Enabled = (this.numericUpDownGradientAngle.Enabled = angleEnabled);
                            if (hasAngle)
                                this.angleValidator.SetText(angle.ToString());
                            else
                                this.angleValidator.SetText("");
                            this.comboBoxGradientStops.Enabled = stopsEnabled;
                            if (hasStopIndex)
                                this.comboBoxGradientStops.SelectedIndex = stopIndex;
                            else
                                this.comboBoxGradientStops.SelectedIndex = -1;
                            this.buttonGradientStopAdd.Enabled = canAddStop;
                            this.buttonGradientStopDelete.Enabled = canDeleteStop;
                            this.labelGradientStopPosition.Enabled = (this.numericUpDownGradientStopPosition.Enabled = stopPositionEnabled);
                            if (hasStopPosition)
                                this.positionValidator.SetText((stopPosition * 100.0).ToString());
                            else
                                this.positionValidator.SetText("");
                            this.labelGradientStopColor.Enabled = (this.colorPickerGradientStop.Enabled = stopColorEnabled);
                            this.SetPickerColor(this.colorPickerGradientStop, stopColor, hasStopColor);
                            this.labelGradientStopTransparency.Enabled = (this.trackBarGradientStopTransparency.Enabled = stopTransparencyEnabled);
                            this.SetTrackBarValue(this.trackBarGradientStopTransparency, stopTransparency, hasStopTransparency);
                            // Both validators run after their text is set, including when it was
                            // set to empty.
                            this.angleValidator.Validate();
                            this.positionValidator.Validate();
                            // The pending index is used up here, so later refreshes fall back to
                            // the combo selection.
                            this.pendingStopIndex = -1;
                            break;
                        case SpreadsheetGear.Shapes.FillType.Solid:
                            fillKind = SearchScope.Value3;
                            var foreColor = fill.ForeColor;
                            var solidColor = ((IShapeColorFormat)foreColor).ForeColor;
                            // The solid color is selected only when its scheme color is defined.
                            // The transparency is shown only when TransparencyDefined is true;
                            // otherwise the track bar sits at 50.
                            var hasSolidColor = foreColor.SchemeColorDefined;
                            var solidTransparency = fill.Transparency;
                            var hasSolidTransparency = fill.TransparencyDefined;
                            this.SetPickerColor(this.colorPickerSolid, solidColor, hasSolidColor);
                            this.SetTrackBarValue(this.trackBarSolidTransparency, solidTransparency, hasSolidTransparency);
                            break;
                    }
                }
                else
                    fillKind = SearchScope.Value1;
            }
        }
        bool enabled;
        // Every radio button is enabled unless fillKind is Value4. Only the one matching fillKind
        // is passed true, and Value4 checks none.
        SpreadsheetUiHelpers.ApplyRadioState(this.radioButtonFillNoFill, fillKind == SearchScope.Value1, enabled = fillKind != SearchScope.Value4);
        SpreadsheetUiHelpers.ApplyRadioState(this.radioButtonFillSolid, fillKind == SearchScope.Value3, enabled);
        SpreadsheetUiHelpers.ApplyRadioState(this.radioButtonFillGradient, fillKind == SearchScope.Value2, enabled);
        SpreadsheetUiHelpers.ApplyRadioState(this.radioButtonFillAuto, fillKind == SearchScope.Value0, enabled);
        // Makes the sub-panel shown match the radio state just set.
        this.UpdatePanelVisibility();
    }

    /// <summary>
    /// Turns one UI change into a command. source is compared against this panel's control
    /// instances: the checked radio button picks the fill kind, and within Solid and Gradient the
    /// source picks the setter and the update flags.
    /// </summary>
    internal override void ApplyValue(object source)
    {
        if (this.selection.HasTarget())
        {
            SpreadsheetGear.Commands.Command command;
            FillCommandContainer.CommandTarget target;
            // The target setters are called below, and command is executed once at the end,
            // whichever branch ran.
            this.selection.CreateCommand(out command, out target);
            // Value4, meaning no radio button is checked, matches no case, so no target setter is
            // called.
            switch (this.GetFillKind())
            {
                case SearchScope.Value0:
                    target.SetAutomatic();
                    break;
                case SearchScope.Value1:
                    target.SetHidden();
                    break;
                case SearchScope.Value3:
                    var solidFlags = FillUpdateFlags.None;
                    var solidColor = this.colorPickerSolid.GetColor();
                    // The track bar percentage becomes a fraction, so 30 becomes 0.3.
                    var solidTransparency = this.trackBarSolidTransparency.Value / 100.0;
                    // Choosing Solid from the radio button always sends transparency 0 with its
                    // flag, and sends the color only if the picker has a selection. A color or
                    // transparency change flags only that property.
                    if (source == this.radioButtonFillSolid)
                    {
                        if (this.colorPickerSolid.PickerHasSelection)
                            solidFlags |= FillUpdateFlags.Color;
                        solidFlags |= FillUpdateFlags.Transparency;
                        solidTransparency = 0.0;
                    }
                    else if (source == this.colorPickerSolid)
                        solidFlags |= FillUpdateFlags.Color;
                    else if (source == this.trackBarSolidTransparency)
                        solidFlags |= FillUpdateFlags.Transparency;
                    target.SetSolid(solidFlags, solidColor, solidTransparency);
                    break;
                case SearchScope.Value2:
                    // Switching to gradient reapplies any cached stops with the current style,
                    // variant and angle; with no cached stops it calls SetPresetMode instead.
                    if (source == this.radioButtonFillGradient)
                    {
                        if (this.gradientStops.Count > 0)
                            target.SetGradientWithStops(ImageFormat2.Value2, this.GetGradientStyle(), this.GetGradientVariant(), this.GetAngle(), this.gradientStops);
                        else
                            target.SetPresetMode(ImageFormat2.Value1);
                    }
                    else if (source == this.gradientPresetPicker)
                    {
                        target.SetPresetGradient(ImageFormat2.Value3, this.GetPresetGradient());
                    }
                    else if (source == this.comboBoxGradientType || source == this.gradientDirectionPicker || source == this.numericUpDownGradientAngle)
                    {
                        var action = ImageFormat2.Value0;
                        var flags = FillUpdateFlags.None;
                        var style = this.GetGradientStyle();
                        var variant = this.GetGradientVariant();
                        var angle = this.GetAngle();
                        if (source == this.comboBoxGradientType)
                            flags |= FillUpdateFlags.Style;
                        else if (source == this.gradientDirectionPicker)
                        {
                            switch (this.gradientDirectionPicker.GetKind())
                            {
                                case ToggleKind.Value0:
                                    angle = this.GetDirectionAngle();
                                    flags |= FillUpdateFlags.Angle;
                                    break;
                                case ToggleKind.Value1:
                                    variant = this.GetGradientVariant();
                                    flags |= FillUpdateFlags.Variant;
                                    break;
                            }
                        }
                        else
                            flags |= FillUpdateFlags.Angle;
                        target.SetGradient(action, flags, style, variant, angle);
                    }
                    else if (source == this.buttonGradientStopAdd || source == this.buttonGradientStopDelete || source == this.numericUpDownGradientStopPosition || source == this.colorPickerGradientStop || source == this.trackBarGradientStopTransparency)
                    {
                        // Stop edits act on the combo's selected stop and carry its current
                        // position (percent turned into a fraction), color and transparency.
                        ImageFormat2 stopAction;
                        var stopFlags = FillUpdateFlags.None;
                        var stopIndex = this.comboBoxGradientStops.SelectedIndex;
                        var stopColor = this.colorPickerGradientStop.GetColor();
                        var stopPosition = this.positionValidator.GetValue() / 100.0;
                        var stopTransparency = this.trackBarGradientStopTransparency.Value / 100.0;
                        if (source == this.buttonGradientStopAdd)
                        {
                            stopAction = ImageFormat2.Value4;
                            stopFlags |= FillUpdateFlags.Color | FillUpdateFlags.Position | FillUpdateFlags.Transparency;
                            // Add passes the index after the selected stop with all three
                            // properties flagged, and records that index for the next refresh.
                            // Starting from index 1, the new index is 2.
                            this.pendingStopIndex = (stopIndex = stopIndex + 1);
                        }
                        else if (source == this.buttonGradientStopDelete)
                        {
                            stopAction = ImageFormat2.Value5;
                            // Delete passes no flags and records the previous index, so deleting
                            // index 3 makes the next refresh select index 2.
                            this.pendingStopIndex = stopIndex - 1;
                        }
                        else if (source == this.numericUpDownGradientStopPosition)
                        {
                            // Position, color and transparency edits share one action and differ
                            // only in their single flag.
                            stopAction = ImageFormat2.Value6;
                            stopFlags |= FillUpdateFlags.Position;
                        }
                        else if (source == this.colorPickerGradientStop)
                        {
                            stopAction = ImageFormat2.Value6;
                            stopFlags |= FillUpdateFlags.Color;
                        }
                        else
                        {
                            stopAction = ImageFormat2.Value6;
                            stopFlags |= FillUpdateFlags.Transparency;
                        }
                        target.SetGradientStop(stopAction, stopFlags, stopIndex, stopPosition, stopColor, stopTransparency);
                    }
                    break;
            }
            // When ExecuteCommand returns false, Commit is called instead.
            if (!this.ExecuteCommand(command))
                this.Commit();
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetTitle()
    {
        return "Select fill options";
    }

    [System.Runtime.CompilerServices.SpecialName]
    private SearchScope GetFillKind()
    {
        if (this.radioButtonFillNoFill.Checked)
            return SearchScope.Value1;
        if (this.radioButtonFillSolid.Checked)
            return SearchScope.Value3;
        if (this.radioButtonFillGradient.Checked)
            return SearchScope.Value2;
        if (this.radioButtonFillAuto.Checked)
            return SearchScope.Value0;
        return SearchScope.Value4;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private double GetAngle()
    {
        // The angle comes from the up-down's validator, not from the direction picker.
        return this.angleValidator.GetValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    private double GetDirectionAngle()
    {
        var kind = this.gradientDirectionPicker.GetKind();
        if (kind == ToggleKind.Value0)
            return this.gradientDirectionPicker.GetAngle();
        return 0.0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private FillTypes.GradientVariant GetGradientVariant()
    {
        var kind = this.gradientDirectionPicker.GetKind();
        if (kind == ToggleKind.Value1)
            return this.gradientDirectionPicker.GetVariant();
        return FillTypes.GradientVariant.Default;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private FillTypes.GradientStyle GetGradientStyle()
    {
        // Parses the combo's display text back into a style, mirroring the text set in
        // ApplyChangesCore.
        return SpreadsheetUiHelpers.ParseGradientType(this.comboBoxGradientType.Text);
    }

    [System.Runtime.CompilerServices.SpecialName]
    private SpreadsheetGear.Shapes.PresetGradientType GetPresetGradient()
    {
        return this.gradientPresetPicker.GetPreset();
    }

    /// <summary>
    /// Layout is suspended while both sub-panels change, so the main table lays out once. For None,
    /// Automatic or nothing checked, both sub-panels are hidden.
    /// </summary>
    private void UpdatePanelVisibility()
    {
        this.tableLayoutPanelMain.SuspendLayout();
        this.tableLayoutPanelSolid.Visible = (this.GetFillKind() == SearchScope.Value3);
        this.tableLayoutPanelGradient.Visible = (this.GetFillKind() == SearchScope.Value2);
        this.tableLayoutPanelMain.ResumeLayout();
    }

    /// <summary>
    /// Sets the drop-down's color mode from the validator's workbook before selecting, so the color
    /// is shown in that workbook's context. Without a color, everything is deselected.
    /// </summary>
    private void SetPickerColor(ColorSelector picker, ThemeColor2 color, bool hasColor)
    {
        var dropDown = picker.GetList();
        dropDown.SetColorMode((EvaluationContext)this.GetValidator().GetWorkbook(), true);
        if (hasColor)
            dropDown.SetColorValue(color);
        else
            dropDown.DeselectAll();
    }

    /// <summary>
    /// Maps a 0-to-1 fraction onto the 0-to-100 track bar, truncating: 0.355 becomes 35. An unknown
    /// value shows the midpoint, 50.
    /// </summary>
    private void SetTrackBarValue(System.Windows.Forms.TrackBar trackBar, double value, bool hasValue)
    {
        if (hasValue)
            trackBar.Value = ((int)(value * 100.0));
        else
            trackBar.Value = 50;
    }
    
    // Event handlers...
    private void OnButtonClick(object sender, System.EventArgs e)
    {
        // Add and Delete both land here; ApplyValue tells them apart by sender.
        this.HandleChange(sender);
    }

    private void OnRadioCheckedChanged(object sender, System.EventArgs e)
    {
        // CheckedChanged fires for the button being unchecked as well as for the one being
        // checked. Only the newly checked button is forwarded, so one switch yields one change.
        if (((System.Windows.Forms.RadioButton)sender).Checked)
            this.HandleChange(sender);
    }

    private void OnPickerValueChanged(object sender, System.EventArgs e)
    {
        this.HandleChange(sender);
    }

    private void OnComboSelectedIndexChanged(object sender, System.EventArgs e)
    {
        // Choosing another stop edits nothing in the fill, so it only calls Commit, and only when
        // IsBusy is false.
        if (sender == this.comboBoxGradientStops)
        {
            if (!this.IsBusy())
                this.Commit();
        }
        else
        {
            // The only other combo wired here is the gradient type combo, whose change is applied
            // as a style update.
            this.HandleChange(sender);
        }
    }

    private void OnTrackBarValueChanged(object sender, System.EventArgs e)
    {
        this.HandleChange(sender);
    }
    
    // Generated when using the designer...
    protected override void Dispose(bool disposing)
    {
        // Disposes the designer components only on explicit disposal, then lets the base release
        // the rest.
        if ((disposing && this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    
    /// <summary>
    /// Designer layout: the main table holds the fill-type radio buttons, the solid panel and the
    /// gradient panel in columns 0, 1 and 2. The gradient panel stacks the options, the stop
    /// selector with Add and Delete, and the stop editor. All four radio buttons share
    /// OnRadioCheckedChanged, and both track bars share OnTrackBarValueChanged. Both color pickers
    /// and the preset and direction pickers report to OnPickerValueChanged. The angle and position
    /// up-downs get no handler here; they are bound in the constructor instead.
    /// </summary>
    private void InitializeComponent()
    {
        this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.tableLayoutPanelFillType = new System.Windows.Forms.TableLayoutPanel();
        this.radioButtonFillNoFill = new System.Windows.Forms.RadioButton();
        this.radioButtonFillSolid = new System.Windows.Forms.RadioButton();
        this.radioButtonFillGradient = new System.Windows.Forms.RadioButton();
        this.radioButtonFillAuto = new System.Windows.Forms.RadioButton();
        this.tableLayoutPanelGradient = new System.Windows.Forms.TableLayoutPanel();
        this.tableLayoutPanelGradientOptions = new System.Windows.Forms.TableLayoutPanel();
        this.labelGradientType = new System.Windows.Forms.Label();
        this.comboBoxGradientType = new System.Windows.Forms.ComboBox();
        this.labelGradientDirection = new System.Windows.Forms.Label();
        this.labelGradientAngle = new System.Windows.Forms.Label();
        this.numericUpDownGradientAngle = new System.Windows.Forms.NumericUpDown();
        this.labelGradientPreset = new System.Windows.Forms.Label();
        this.gradientPresetPicker = new GradientPresetPicker();
        this.gradientDirectionPicker = new GradientDirectionPicker();
        this.tableLayoutPanelGradientStops = new System.Windows.Forms.TableLayoutPanel();
        this.trackBarGradientStopTransparency = new System.Windows.Forms.TrackBar();
        this.labelGradientStopTransparency = new System.Windows.Forms.Label();
        this.labelGradientStopColor = new System.Windows.Forms.Label();
        this.colorPickerGradientStop = new ColorSelector();
        this.labelGradientStopPosition = new System.Windows.Forms.Label();
        this.numericUpDownGradientStopPosition = new System.Windows.Forms.NumericUpDown();
        this.lineLabelGradientStops = new LineLabel();
        this.tableLayoutPanelGradientStopButtons = new System.Windows.Forms.TableLayoutPanel();
        this.comboBoxGradientStops = new System.Windows.Forms.ComboBox();
        this.buttonGradientStopAdd = new System.Windows.Forms.Button();
        this.buttonGradientStopDelete = new System.Windows.Forms.Button();
        this.lineLabelGradientOptions = new LineLabel();
        this.tableLayoutPanelSolid = new System.Windows.Forms.TableLayoutPanel();
        this.trackBarSolidTransparency = new System.Windows.Forms.TrackBar();
        this.labelSolidTransparency = new System.Windows.Forms.Label();
        this.labelSolidColor = new System.Windows.Forms.Label();
        this.lineLabelSolidOptions = new LineLabel();
        this.colorPickerSolid = new ColorSelector();
        this.tableLayoutPanelMain.SuspendLayout();
        this.tableLayoutPanelFillType.SuspendLayout();
        this.tableLayoutPanelGradient.SuspendLayout();
        this.tableLayoutPanelGradientOptions.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGradientAngle)).BeginInit();
        this.tableLayoutPanelGradientStops.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.trackBarGradientStopTransparency)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGradientStopPosition)).BeginInit();
        this.tableLayoutPanelGradientStopButtons.SuspendLayout();
        this.tableLayoutPanelSolid.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.trackBarSolidTransparency)).BeginInit();
        this.SuspendLayout();
        //
        //tableLayoutPanelMain
        //
        this.tableLayoutPanelMain.ColumnCount = 3;
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20.0F));
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelFillType, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelGradient, 2, 0);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelSolid, 1, 0);
        this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
        this.tableLayoutPanelMain.RowCount = 1;
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.Size = new System.Drawing.Size(680, 480);
        this.tableLayoutPanelMain.TabIndex = 0;
        //
        //tableLayoutPanelFillType
        //
        this.tableLayoutPanelFillType.AutoSize = true;
        this.tableLayoutPanelFillType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelFillType.ColumnCount = 1;
        this.tableLayoutPanelFillType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelFillType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20.0F));
        this.tableLayoutPanelFillType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20.0F));
        this.tableLayoutPanelFillType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20.0F));
        this.tableLayoutPanelFillType.Controls.Add(this.radioButtonFillNoFill, 0, 0);
        this.tableLayoutPanelFillType.Controls.Add(this.radioButtonFillSolid, 0, 1);
        this.tableLayoutPanelFillType.Controls.Add(this.radioButtonFillGradient, 0, 2);
        this.tableLayoutPanelFillType.Controls.Add(this.radioButtonFillAuto, 0, 3);
        this.tableLayoutPanelFillType.Location = new System.Drawing.Point(11, 8);
        this.tableLayoutPanelFillType.Name = "tableLayoutPanelFillType";
        this.tableLayoutPanelFillType.RowCount = 4;
        this.tableLayoutPanelFillType.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelFillType.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelFillType.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelFillType.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelFillType.Size = new System.Drawing.Size(78, 92);
        this.tableLayoutPanelFillType.TabIndex = 0;
        //
        //radioButtonFillNoFill
        //
        this.radioButtonFillNoFill.AutoSize = true;
        this.radioButtonFillNoFill.Location = new System.Drawing.Point(3, 3);
        this.radioButtonFillNoFill.Name = "radioButtonFillNoFill";
        this.radioButtonFillNoFill.Size = new System.Drawing.Size(51, 17);
        this.radioButtonFillNoFill.TabIndex = 0;
        this.radioButtonFillNoFill.TabStop = true;
        this.radioButtonFillNoFill.Text = "&None";
        this.radioButtonFillNoFill.UseVisualStyleBackColor = true;
        this.radioButtonFillNoFill.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
        //
        //radioButtonFillSolid
        //
        this.radioButtonFillSolid.AutoSize = true;
        this.radioButtonFillSolid.Location = new System.Drawing.Point(3, 26);
        this.radioButtonFillSolid.Name = "radioButtonFillSolid";
        this.radioButtonFillSolid.Size = new System.Drawing.Size(48, 17);
        this.radioButtonFillSolid.TabIndex = 1;
        this.radioButtonFillSolid.TabStop = true;
        this.radioButtonFillSolid.Text = "&Solid";
        this.radioButtonFillSolid.UseVisualStyleBackColor = true;
        this.radioButtonFillSolid.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
        //
        //radioButtonFillGradient
        //
        this.radioButtonFillGradient.AutoSize = true;
        this.radioButtonFillGradient.Location = new System.Drawing.Point(3, 49);
        this.radioButtonFillGradient.Name = "radioButtonFillGradient";
        this.radioButtonFillGradient.Size = new System.Drawing.Size(65, 17);
        this.radioButtonFillGradient.TabIndex = 2;
        this.radioButtonFillGradient.TabStop = true;
        this.radioButtonFillGradient.Text = "&Gradient";
        this.radioButtonFillGradient.UseVisualStyleBackColor = true;
        this.radioButtonFillGradient.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
        //
        //radioButtonFillAuto
        //
        this.radioButtonFillAuto.AutoSize = true;
        this.radioButtonFillAuto.Location = new System.Drawing.Point(3, 72);
        this.radioButtonFillAuto.Name = "radioButtonFillAuto";
        this.radioButtonFillAuto.Size = new System.Drawing.Size(72, 17);
        this.radioButtonFillAuto.TabIndex = 3;
        this.radioButtonFillAuto.TabStop = true;
        this.radioButtonFillAuto.Text = "A&utomatic";
        this.radioButtonFillAuto.UseVisualStyleBackColor = true;
        this.radioButtonFillAuto.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
        //
        //tableLayoutPanelGradient
        //
        this.tableLayoutPanelGradient.AutoSize = true;
        this.tableLayoutPanelGradient.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelGradient.ColumnCount = 1;
        this.tableLayoutPanelGradient.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelGradient.Controls.Add(this.tableLayoutPanelGradientOptions, 0, 1);
        this.tableLayoutPanelGradient.Controls.Add(this.tableLayoutPanelGradientStops, 0, 7);
        this.tableLayoutPanelGradient.Controls.Add(this.lineLabelGradientStops, 0, 3);
        this.tableLayoutPanelGradient.Controls.Add(this.tableLayoutPanelGradientStopButtons, 0, 5);
        this.tableLayoutPanelGradient.Controls.Add(this.lineLabelGradientOptions, 0, 0);
        this.tableLayoutPanelGradient.Location = new System.Drawing.Point(361, 8);
        this.tableLayoutPanelGradient.Name = "tableLayoutPanelGradient";
        this.tableLayoutPanelGradient.RowCount = 8;
        this.tableLayoutPanelGradient.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelGradient.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelGradient.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5.0F));
        this.tableLayoutPanelGradient.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelGradient.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5.0F));
        this.tableLayoutPanelGradient.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelGradient.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5.0F));
        this.tableLayoutPanelGradient.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelGradient.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20.0F));
        this.tableLayoutPanelGradient.Size = new System.Drawing.Size(266, 313);
        this.tableLayoutPanelGradient.TabIndex = 2;
        //
        //tableLayoutPanelGradientOptions
        //
        this.tableLayoutPanelGradientOptions.AutoSize = true;
        this.tableLayoutPanelGradientOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelGradientOptions.ColumnCount = 2;
        this.tableLayoutPanelGradientOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelGradientOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelGradientOptions.Controls.Add(this.labelGradientType, 0, 1);
        this.tableLayoutPanelGradientOptions.Controls.Add(this.comboBoxGradientType, 1, 1);
        this.tableLayoutPanelGradientOptions.Controls.Add(this.labelGradientDirection, 0, 2);
        this.tableLayoutPanelGradientOptions.Controls.Add(this.labelGradientAngle, 0, 3);
        this.tableLayoutPanelGradientOptions.Controls.Add(this.numericUpDownGradientAngle, 1, 3);
        this.tableLayoutPanelGradientOptions.Controls.Add(this.labelGradientPreset, 0, 0);
        this.tableLayoutPanelGradientOptions.Controls.Add(this.gradientPresetPicker, 1, 0);
        this.tableLayoutPanelGradientOptions.Controls.Add(this.gradientDirectionPicker, 1, 2);
        this.tableLayoutPanelGradientOptions.Location = new System.Drawing.Point(3, 24);
        this.tableLayoutPanelGradientOptions.Name = "tableLayoutPanelGradientOptions";
        this.tableLayoutPanelGradientOptions.RowCount = 4;
        this.tableLayoutPanelGradientOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelGradientOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelGradientOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelGradientOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelGradientOptions.Size = new System.Drawing.Size(150, 107);
        this.tableLayoutPanelGradientOptions.TabIndex = 1;
        //
        //labelGradientType
        //
        this.labelGradientType.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelGradientType.AutoSize = true;
        this.labelGradientType.Location = new System.Drawing.Point(3, 34);
        this.labelGradientType.Name = "labelGradientType";
        this.labelGradientType.Size = new System.Drawing.Size(34, 13);
        this.labelGradientType.TabIndex = 2;
        this.labelGradientType.Text = "T&ype:";
        //
        //comboBoxGradientType
        //
        this.comboBoxGradientType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxGradientType.FormattingEnabled = true;
        this.comboBoxGradientType.Location = new System.Drawing.Point(61, 30);
        this.comboBoxGradientType.Name = "comboBoxGradientType";
        this.comboBoxGradientType.Size = new System.Drawing.Size(86, 21);
        this.comboBoxGradientType.TabIndex = 3;
        this.comboBoxGradientType.SelectedIndexChanged += new System.EventHandler(this.OnComboSelectedIndexChanged);
        //
        //labelGradientDirection
        //
        this.labelGradientDirection.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelGradientDirection.AutoSize = true;
        this.labelGradientDirection.Location = new System.Drawing.Point(3, 61);
        this.labelGradientDirection.Name = "labelGradientDirection";
        this.labelGradientDirection.Size = new System.Drawing.Size(52, 13);
        this.labelGradientDirection.TabIndex = 4;
        this.labelGradientDirection.Text = "&Direction:";
        //
        //labelGradientAngle
        //
        this.labelGradientAngle.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelGradientAngle.AutoSize = true;
        this.labelGradientAngle.Location = new System.Drawing.Point(3, 87);
        this.labelGradientAngle.Name = "labelGradientAngle";
        this.labelGradientAngle.Size = new System.Drawing.Size(37, 13);
        this.labelGradientAngle.TabIndex = 6;
        this.labelGradientAngle.Text = "Angl&e:";
        //
        //numericUpDownGradientAngle
        //
        this.numericUpDownGradientAngle.Increment = new decimal(new int[] {
                10,
                0,
                0,
                0});
        this.numericUpDownGradientAngle.Location = new System.Drawing.Point(61, 84);
        this.numericUpDownGradientAngle.Maximum = new decimal(new int[] {
                360,
                0,
                0,
                0});
        this.numericUpDownGradientAngle.Name = "numericUpDownGradientAngle";
        this.numericUpDownGradientAngle.Size = new System.Drawing.Size(52, 20);
        this.numericUpDownGradientAngle.TabIndex = 7;
        //
        //labelGradientPreset
        //
        this.labelGradientPreset.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelGradientPreset.AutoSize = true;
        this.labelGradientPreset.Location = new System.Drawing.Point(3, 7);
        this.labelGradientPreset.Name = "labelGradientPreset";
        this.labelGradientPreset.Size = new System.Drawing.Size(40, 13);
        this.labelGradientPreset.TabIndex = 0;
        this.labelGradientPreset.Text = "P&reset:";
        //
        //gradientPresetPicker
        //
        this.gradientPresetPicker.Location = new System.Drawing.Point(61, 3);
        this.gradientPresetPicker.Name = "gradientPresetPicker";
        this.gradientPresetPicker.Size = new System.Drawing.Size(86, 21);
        this.gradientPresetPicker.TabIndex = 1;
        this.gradientPresetPicker.Text = "gradientPresetPickerDropDown1";
        this.gradientPresetPicker.AddValueChanged(new System.EventHandler(this.OnPickerValueChanged));
        //
        //gradientDirectionPicker
        //
        this.gradientDirectionPicker.Location = new System.Drawing.Point(61, 57);
        this.gradientDirectionPicker.Name = "gradientDirectionPicker";
        this.gradientDirectionPicker.Size = new System.Drawing.Size(86, 21);
        this.gradientDirectionPicker.TabIndex = 5;
        this.gradientDirectionPicker.Text = "gradientDirectionPickerDropDown1";
        this.gradientDirectionPicker.AddValueChanged(new System.EventHandler(this.OnPickerValueChanged));
        //
        //tableLayoutPanelGradientStops
        //
        this.tableLayoutPanelGradientStops.AutoSize = true;
        this.tableLayoutPanelGradientStops.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelGradientStops.ColumnCount = 4;
        this.tableLayoutPanelGradientStops.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelGradientStops.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8.0F));
        this.tableLayoutPanelGradientStops.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelGradientStops.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8.0F));
        this.tableLayoutPanelGradientStops.Controls.Add(this.trackBarGradientStopTransparency, 1, 2);
        this.tableLayoutPanelGradientStops.Controls.Add(this.labelGradientStopTransparency, 0, 2);
        this.tableLayoutPanelGradientStops.Controls.Add(this.labelGradientStopColor, 0, 1);
        this.tableLayoutPanelGradientStops.Controls.Add(this.colorPickerGradientStop, 2, 1);
        this.tableLayoutPanelGradientStops.Controls.Add(this.labelGradientStopPosition, 0, 0);
        this.tableLayoutPanelGradientStops.Controls.Add(this.numericUpDownGradientStopPosition, 2, 0);
        this.tableLayoutPanelGradientStops.Location = new System.Drawing.Point(3, 206);
        this.tableLayoutPanelGradientStops.Name = "tableLayoutPanelGradientStops";
        this.tableLayoutPanelGradientStops.RowCount = 3;
        this.tableLayoutPanelGradientStops.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelGradientStops.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelGradientStops.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelGradientStops.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20.0F));
        this.tableLayoutPanelGradientStops.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20.0F));
        this.tableLayoutPanelGradientStops.Size = new System.Drawing.Size(260, 104);
        this.tableLayoutPanelGradientStops.TabIndex = 4;
        //
        //trackBarGradientStopTransparency
        //
        this.tableLayoutPanelGradientStops.SetColumnSpan(this.trackBarGradientStopTransparency, 3);
        this.trackBarGradientStopTransparency.Location = new System.Drawing.Point(81, 56);
        this.trackBarGradientStopTransparency.Maximum = 100;
        this.trackBarGradientStopTransparency.Name = "trackBarGradientStopTransparency";
        this.trackBarGradientStopTransparency.Size = new System.Drawing.Size(176, 45);
        this.trackBarGradientStopTransparency.TabIndex = 5;
        this.trackBarGradientStopTransparency.TickFrequency = 10;
        this.trackBarGradientStopTransparency.ValueChanged += new System.EventHandler(this.OnTrackBarValueChanged);
        //
        //labelGradientStopTransparency
        //
        this.labelGradientStopTransparency.AutoSize = true;
        this.labelGradientStopTransparency.Location = new System.Drawing.Point(3, 61);
        this.labelGradientStopTransparency.Margin = new System.Windows.Forms.Padding(3, 8, 0, 0);
        this.labelGradientStopTransparency.Name = "labelGradientStopTransparency";
        this.labelGradientStopTransparency.Size = new System.Drawing.Size(75, 13);
        this.labelGradientStopTransparency.TabIndex = 4;
        this.labelGradientStopTransparency.Text = "&Transparency:";
        //
        //labelGradientStopColor
        //
        this.labelGradientStopColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelGradientStopColor.AutoSize = true;
        this.labelGradientStopColor.Location = new System.Drawing.Point(3, 33);
        this.labelGradientStopColor.Name = "labelGradientStopColor";
        this.labelGradientStopColor.Size = new System.Drawing.Size(34, 13);
        this.labelGradientStopColor.TabIndex = 2;
        this.labelGradientStopColor.Text = "&Color:";
        //
        //colorPickerGradientStop
        //
        this.colorPickerGradientStop.Dock = System.Windows.Forms.DockStyle.Fill;
        this.colorPickerGradientStop.Location = new System.Drawing.Point(89, 29);
        this.colorPickerGradientStop.Name = "colorPickerGradientStop";
        this.colorPickerGradientStop.Size = new System.Drawing.Size(160, 21);
        this.colorPickerGradientStop.TabIndex = 3;
        this.colorPickerGradientStop.Text = "colorPickerDropDown1";
        this.colorPickerGradientStop.Selected += new System.EventHandler(this.OnPickerValueChanged);
        //
        //labelGradientStopPosition
        //
        this.labelGradientStopPosition.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelGradientStopPosition.AutoSize = true;
        this.labelGradientStopPosition.Location = new System.Drawing.Point(3, 6);
        this.labelGradientStopPosition.Name = "labelGradientStopPosition";
        this.labelGradientStopPosition.Size = new System.Drawing.Size(47, 13);
        this.labelGradientStopPosition.TabIndex = 0;
        this.labelGradientStopPosition.Text = "P&osition:";
        //
        //numericUpDownGradientStopPosition
        //
        this.numericUpDownGradientStopPosition.Location = new System.Drawing.Point(89, 3);
        this.numericUpDownGradientStopPosition.Name = "numericUpDownGradientStopPosition";
        this.numericUpDownGradientStopPosition.Size = new System.Drawing.Size(52, 20);
        this.numericUpDownGradientStopPosition.TabIndex = 1;
        //
        //lineLabelGradientStops
        //
        this.lineLabelGradientStops.Dock = System.Windows.Forms.DockStyle.Top;
        this.lineLabelGradientStops.Location = new System.Drawing.Point(3, 142);
        this.lineLabelGradientStops.Name = "lineLabelGradientStops";
        this.lineLabelGradientStops.Size = new System.Drawing.Size(260, 15);
        this.lineLabelGradientStops.TabIndex = 2;
        this.lineLabelGradientStops.Text = "Gradient stops";
        //
        //tableLayoutPanelGradientStopButtons
        //
        this.tableLayoutPanelGradientStopButtons.AutoSize = true;
        this.tableLayoutPanelGradientStopButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelGradientStopButtons.ColumnCount = 4;
        this.tableLayoutPanelGradientStopButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelGradientStopButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5.0F));
        this.tableLayoutPanelGradientStopButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelGradientStopButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelGradientStopButtons.Controls.Add(this.comboBoxGradientStops, 0, 0);
        this.tableLayoutPanelGradientStopButtons.Controls.Add(this.buttonGradientStopAdd, 2, 0);
        this.tableLayoutPanelGradientStopButtons.Controls.Add(this.buttonGradientStopDelete, 3, 0);
        this.tableLayoutPanelGradientStopButtons.Location = new System.Drawing.Point(3, 168);
        this.tableLayoutPanelGradientStopButtons.Name = "tableLayoutPanelGradientStopButtons";
        this.tableLayoutPanelGradientStopButtons.RowCount = 1;
        this.tableLayoutPanelGradientStopButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelGradientStopButtons.Size = new System.Drawing.Size(248, 27);
        this.tableLayoutPanelGradientStopButtons.TabIndex = 3;
        //
        //comboBoxGradientStops
        //
        this.comboBoxGradientStops.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxGradientStops.FormattingEnabled = true;
        this.comboBoxGradientStops.Location = new System.Drawing.Point(3, 3);
        this.comboBoxGradientStops.Name = "comboBoxGradientStops";
        this.comboBoxGradientStops.Size = new System.Drawing.Size(75, 21);
        this.comboBoxGradientStops.TabIndex = 0;
        this.comboBoxGradientStops.SelectedIndexChanged += new System.EventHandler(this.OnComboSelectedIndexChanged);
        //
        //buttonGradientStopAdd
        //
        this.buttonGradientStopAdd.Location = new System.Drawing.Point(89, 3);
        this.buttonGradientStopAdd.Name = "buttonGradientStopAdd";
        this.buttonGradientStopAdd.Size = new System.Drawing.Size(75, 21);
        this.buttonGradientStopAdd.TabIndex = 1;
        this.buttonGradientStopAdd.Text = "&Add";
        this.buttonGradientStopAdd.UseVisualStyleBackColor = true;
        this.buttonGradientStopAdd.Click += new System.EventHandler(this.OnButtonClick);
        //
        //buttonGradientStopDelete
        //
        this.buttonGradientStopDelete.Location = new System.Drawing.Point(170, 3);
        this.buttonGradientStopDelete.Name = "buttonGradientStopDelete";
        this.buttonGradientStopDelete.Size = new System.Drawing.Size(75, 21);
        this.buttonGradientStopDelete.TabIndex = 2;
        this.buttonGradientStopDelete.Text = "De&lete";
        this.buttonGradientStopDelete.UseVisualStyleBackColor = true;
        this.buttonGradientStopDelete.Click += new System.EventHandler(this.OnButtonClick);
        //
        //lineLabelGradientOptions
        //
        this.lineLabelGradientOptions.Dock = System.Windows.Forms.DockStyle.Top;
        this.lineLabelGradientOptions.Location = new System.Drawing.Point(3, 3);
        this.lineLabelGradientOptions.Name = "lineLabelGradientOptions";
        this.lineLabelGradientOptions.Size = new System.Drawing.Size(260, 15);
        this.lineLabelGradientOptions.TabIndex = 0;
        this.lineLabelGradientOptions.Text = "Fill options";
        //
        //tableLayoutPanelSolid
        //
        this.tableLayoutPanelSolid.AutoSize = true;
        this.tableLayoutPanelSolid.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelSolid.ColumnCount = 4;
        this.tableLayoutPanelSolid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelSolid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8.0F));
        this.tableLayoutPanelSolid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelSolid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8.0F));
        this.tableLayoutPanelSolid.Controls.Add(this.trackBarSolidTransparency, 1, 4);
        this.tableLayoutPanelSolid.Controls.Add(this.labelSolidTransparency, 0, 4);
        this.tableLayoutPanelSolid.Controls.Add(this.labelSolidColor, 0, 2);
        this.tableLayoutPanelSolid.Controls.Add(this.lineLabelSolidOptions, 0, 0);
        this.tableLayoutPanelSolid.Controls.Add(this.colorPickerSolid, 2, 2);
        this.tableLayoutPanelSolid.Location = new System.Drawing.Point(95, 8);
        this.tableLayoutPanelSolid.Name = "tableLayoutPanelSolid";
        this.tableLayoutPanelSolid.RowCount = 5;
        this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5.0F));
        this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5.0F));
        this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelSolid.Size = new System.Drawing.Size(260, 109);
        this.tableLayoutPanelSolid.TabIndex = 1;
        //
        //trackBarSolidTransparency
        //
        this.tableLayoutPanelSolid.SetColumnSpan(this.trackBarSolidTransparency, 3);
        this.trackBarSolidTransparency.Location = new System.Drawing.Point(81, 61);
        this.trackBarSolidTransparency.Maximum = 100;
        this.trackBarSolidTransparency.Name = "trackBarSolidTransparency";
        this.trackBarSolidTransparency.Size = new System.Drawing.Size(176, 45);
        this.trackBarSolidTransparency.TabIndex = 4;
        this.trackBarSolidTransparency.TickFrequency = 10;
        this.trackBarSolidTransparency.ValueChanged += new System.EventHandler(this.OnTrackBarValueChanged);
        //
        //labelSolidTransparency
        //
        this.labelSolidTransparency.AutoSize = true;
        this.labelSolidTransparency.Location = new System.Drawing.Point(3, 66);
        this.labelSolidTransparency.Margin = new System.Windows.Forms.Padding(3, 8, 0, 0);
        this.labelSolidTransparency.Name = "labelSolidTransparency";
        this.labelSolidTransparency.Size = new System.Drawing.Size(75, 13);
        this.labelSolidTransparency.TabIndex = 3;
        this.labelSolidTransparency.Text = "&Transparency:";
        //
        //labelSolidColor
        //
        this.labelSolidColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelSolidColor.AutoSize = true;
        this.labelSolidColor.Location = new System.Drawing.Point(3, 33);
        this.labelSolidColor.Name = "labelSolidColor";
        this.labelSolidColor.Size = new System.Drawing.Size(34, 13);
        this.labelSolidColor.TabIndex = 1;
        this.labelSolidColor.Text = "&Color:";
        //
        //lineLabelSolidOptions
        //
        this.tableLayoutPanelSolid.SetColumnSpan(this.lineLabelSolidOptions, 4);
        this.lineLabelSolidOptions.Dock = System.Windows.Forms.DockStyle.Top;
        this.lineLabelSolidOptions.Location = new System.Drawing.Point(3, 3);
        this.lineLabelSolidOptions.Name = "lineLabelSolidOptions";
        this.lineLabelSolidOptions.Size = new System.Drawing.Size(254, 15);
        this.lineLabelSolidOptions.TabIndex = 0;
        this.lineLabelSolidOptions.Text = "Fill options";
        //
        //colorPickerSolid
        //
        this.colorPickerSolid.Dock = System.Windows.Forms.DockStyle.Fill;
        this.colorPickerSolid.Location = new System.Drawing.Point(89, 29);
        this.colorPickerSolid.Name = "colorPickerSolid";
        this.colorPickerSolid.Size = new System.Drawing.Size(160, 21);
        this.colorPickerSolid.TabIndex = 2;
        this.colorPickerSolid.Text = "colorPickerSolid";
        this.colorPickerSolid.Selected += new System.EventHandler(this.OnPickerValueChanged);
        //
        //FillPanel
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "PanelFill";
        this.Size = new System.Drawing.Size(680, 480);
        this.tableLayoutPanelMain.ResumeLayout(false);
        this.tableLayoutPanelMain.PerformLayout();
        this.tableLayoutPanelFillType.ResumeLayout(false);
        this.tableLayoutPanelFillType.PerformLayout();
        this.tableLayoutPanelGradient.ResumeLayout(false);
        this.tableLayoutPanelGradient.PerformLayout();
        this.tableLayoutPanelGradientOptions.ResumeLayout(false);
        this.tableLayoutPanelGradientOptions.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGradientAngle)).EndInit();
        this.tableLayoutPanelGradientStops.ResumeLayout(false);
        this.tableLayoutPanelGradientStops.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.trackBarGradientStopTransparency)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGradientStopPosition)).EndInit();
        this.tableLayoutPanelGradientStopButtons.ResumeLayout(false);
        this.tableLayoutPanelSolid.ResumeLayout(false);
        this.tableLayoutPanelSolid.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.trackBarSolidTransparency)).EndInit();
        this.ResumeLayout(false);
    }
}
