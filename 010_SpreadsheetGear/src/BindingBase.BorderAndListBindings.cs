/*
 * Keeps a border-style picker and a colour palette in step with a border-formatting model for one
 * set of edges. Bind stores the options and the edge mask. ApplyModel then reads the current
 * borders into a BorderState, which folds all selected edges into one colour and one line style
 * and marks each one undefined when the edges disagree, and pushes the result to both controls.
 * When either control changes, OnControlChanged hands the sender to CommitValue, and WriteValue
 * builds a command that sets only the defined properties on the edges the range can take. A nested
 * list item collects names whose number-format category matches its own.
 */
using System;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Drawing;
using SpreadsheetGear.Commands;

internal abstract partial class BindingBase
{
	// BorderCommandBinding - Edit Range Border
	// ----------------------------------------

	internal partial class BorderCommandBinding : BindingBase
	{
		// BorderCommandBinding()
		internal BorderCommandBinding(PanelContext A_1, Control A_2, BorderStylePicker A_3, ColorPaletteList A_4)
			: base(A_1, A_2)
		{
			// Both controls report changes to OnControlChanged, and the sender tells WriteValue
			// which one changed. The edge mask starts as All until Bind replaces it.
			borderState = new BorderState();
			colorButton = A_3;
			colorButton.AddSelectionChangedHandler(new EventHandler(OnControlChanged));
			lineStyleControl = A_4;
			lineStyleControl.PaletteColor(SpreadsheetGear.Drawing.Color.GetDrawingColor(ColorIndexes.DefaultBorderColor));
			lineStyleControl.SetShowNone(false);
			lineStyleControl.SetEnabledFlag(true);
			lineStyleControl.AddSelectionChangedHandler(new EventHandler(OnControlChanged));
			borderFlags = BorderEdges.All;
		}

		// UpdateEnabledState()
		internal override void UpdateEnabledState()
		{
			if(GetBoundControl() != null)
				GetBoundControl().Enabled = borderFormat.IsBorderSupported;
		}

		// Bind()
		internal void Bind
			(BorderFormatting.BorderOptions A_1, 
			 BorderEdges A_2)
		{
			// Bind has to run before ApplyModel, WriteValue, RefreshEnabled or UpdateEnabledState,
			// because each of them reads borderFormat.
			borderFormat = A_1;
			borderFlags = A_2;

			// Update the UI.
			lineStyleControl.SetColorMode(GetWorkbookView(), true);
			RefreshFromModel();
		}

		// ApplyModel()
		internal override void ApplyModel()
		{
			if(borderFormat.HasBorders)
			{
				IBorders borders = borderFormat.Borders;
				// Only edges the range can take are read. With no borders, LoadFromBorders(null,
				// 0) leaves both flags false, so both controls are deselected.
				BorderEdges @defined = GetEffectiveFlags(true);
				borderState.LoadFromBorders(borders, @defined);
			}
			else
				borderState.LoadFromBorders(null, 0);
			
			// colorDefined is false when the read edges disagree on colour, and the palette then
			// shows no selection.
			if(borderState.colorDefined)
			{
				// An edge without a line stores no colour; the palette shows it as Automatic.
				if(borderState.color.IsAutomatic() || borderState.color.IsEmpty())
					lineStyleControl.SetColorSpec(ColorValue.Automatic);
				else
					lineStyleControl.SetColorSpec(borderState.color);
			}
			else
			{
				lineStyleControl.DeselectAll();
			}
			
			if(borderState.lineStyleDefined)
				colorButton.SetLineStyle(borderState.lineStyle);
			else
				colorButton.DeselectAll();
			
			// RefreshEnabled runs last so that the line preview is drawn in the colour just loaded
			// into the palette.
			RefreshEnabled();
		}

		// WriteValue()
		internal override void WriteValue
			(object A_1)
		{
			if(borderFormat.HasBorders)
			{
				// Both values are read back from the controls on every change. Only the control
				// that raised the change marks its own property defined, so one pick resolves one
				// mixed value.
				borderState.color = lineStyleControl.ColorSpec();
				borderState.lineStyle = colorButton.GetLineStyle();
				if(A_1 == (object)lineStyleControl)
				{
					borderState.colorDefined = true;
					// Picking a colour while the defined style is None turns the style into Thin.
					// For example, edges with no line plus a red pick give thin red lines instead
					// of a colour on no line.
					if(borderState.lineStyleDefined && borderState.lineStyle == BorderLineStyle.None)
						borderState.lineStyle = BorderLineStyle.Thin;
				}
				else if(A_1 == (object)colorButton)
				{
					borderState.lineStyleDefined = true;	 
				}

				SpreadsheetGear.Commands.Command command;
				borderFormat.CreateCommand(out command, 
					 out BorderFormatting.BorderState edit);
				// The edit covers only the effective edges and sets only the defined properties,
				// so a value that stays mixed is left untouched on every edge.
				edit.SetEdges((BorderSelection)GetEffectiveFlags(true));
				if(borderState.colorDefined)
					edit.SetColor(borderState.color);
				if(borderState.lineStyleDefined)
				{
					edit.SetLineStyle(BorderLineStyles.GetLineStyle(borderState.lineStyle));
					edit.SetWeight(BorderLineStyles.GetWeight(borderState.lineStyle));
				}

				// If the command is rejected, the controls are reloaded so they match the model
				// again.
				if(!base.ExecuteCommand(command))
					RefreshFromModel();
			}							 
		}

		// OnControlChanged()
		private void OnControlChanged
			(object A_1, 
			 EventArgs A_2)
		{
			CommitValue(A_1);
		}

		// RefreshEnabled()
		private void RefreshEnabled()
		{
			// The preview colour is resolved against the workbook view. Without a workbook, or
			// when the colour is empty or transparent, the default border colour is used.
			SpreadsheetGear.Color backColor = (GetWorkbook() != null)
				? lineStyleControl.ColorSpec().ToColor(GetWorkbookView(), true)
				: SpreadsheetGear.Colors.Transparent;
			if(backColor.IsEmptyOrTransparent)
				backColor = ColorIndexes.DefaultBorderColor;
			colorButton.SetLineColor(SpreadsheetGear.Drawing.Color.GetDrawingColor(backColor));
			bool enabled = borderFormat.IsBorderSupported;

			BorderEdges visible = GetEffectiveFlags(false);
			// The unfiltered mask is checked here. The controls turn off only when the mask holds
			// inside edges alone and the range can't take them: for example, InsideHorizontal with
			// CanApplyToRows false. Any mask that includes an outer edge stays enabled.
			if(visible != BorderEdges.All)
			{
				if(visible == (BorderEdges.InsideHorizontal | BorderEdges.InsideVertical))
				{
					if(!borderFormat.CanApplyToColumns && !borderFormat.CanApplyToRows)
						enabled = false;
				}
				else if(visible == BorderEdges.InsideHorizontal)
				{
					if(!borderFormat.CanApplyToRows)
						enabled = false;
				}
				else if(visible == BorderEdges.InsideVertical)
				{
					if(!borderFormat.CanApplyToColumns)
						enabled = false;
				}
			}

			lineStyleControl.Enabled = enabled;
			colorButton.Enabled = enabled;
		}
		
		// GetEffectiveFlags()
		private BorderEdges GetEffectiveFlags
			(bool A_1)
		{
			// When A_1 is true, inside edges the range can't take are removed, so a single row
			// loses InsideHorizontal. When A_1 is false, the stored mask is returned unchanged.
			BorderEdges visible = borderFlags;
			if(A_1)
			{
				if(!borderFormat.CanApplyToColumns)
					visible &= ~BorderEdges.InsideVertical;
				if(!borderFormat.CanApplyToRows)
					visible &= ~BorderEdges.InsideHorizontal;
			}
			return visible;
		}

		// BorderState
		private class BorderState
		{
			internal void LoadFromBorders(SpreadsheetGear.IBorders A_1, BorderEdges A_2)
			{
				color = ColorValue.Automatic;
				lineStyle = BorderLineStyle.None;
				// Both flags start defined only if at least one edge is selected, and each edge
				// read can then clear them. For example, Top thin red and Bottom thin blue leave
				// lineStyleDefined true with Thin, and colorDefined false.
				colorDefined = lineStyleDefined = ((int)A_2 != 0);
				isFirst = true;
				if((A_2 & BorderEdges.Top)!=0)
					LoadBorder(A_1[BordersIndex.EdgeTop]);
				if((A_2 & BorderEdges.Right)!=0)
					LoadBorder(A_1[BordersIndex.EdgeRight]);
				if((A_2 & BorderEdges.Left)!=0)
					LoadBorder(A_1[BordersIndex.EdgeLeft]);
				if((A_2 & BorderEdges.Bottom)!=0)
					LoadBorder(A_1[BordersIndex.EdgeBottom]);
				if((A_2 & BorderEdges.InsideHorizontal)!=0)
					LoadBorder(A_1[BordersIndex.InsideHorizontal]);
				if((A_2 & BorderEdges.InsideVertical)!=0)
					LoadBorder(A_1[BordersIndex.InsideVertical]);
			}

			// LoadBorder()
			private void LoadBorder(SpreadsheetGear.IBorder A_1)
			{
				// Every border passed in must implement IBorderWithColor, or the cast throws.
				LoadBorderItem((IBorderWithColor)A_1);
			}

			// LoadBorderItem()
			private void LoadBorderItem(IBorderWithColor A_1)
			{
				// Once a flag is cleared it stays cleared for the rest of the pass, and the value
				// falls back to Automatic or None.
				if(colorDefined)
				{
					// Color.

					ColorValue border_color = A_1.Color3();
					colorDefined = A_1.ColorDefined;
					if(!isFirst && colorDefined)
						colorDefined = !ColorValue.Differ(color, border_color);
					color = border_color;
				}
				else
					color = ColorValue.Automatic;

				if(lineStyleDefined)
				{
					// Line Style.
					// -----------

					BorderLineStyle border_ls = BorderLineStyles.FromBorder(A_1.LineStyle, A_1.Weight);

					// Look for a line weight that is undefined.
					lineStyleDefined = (A_1.LineStyleDefined && A_1.WeightDefined);
					// A line style counts as defined only when both the style and the weight are
					// defined and match the earlier edges.
					if(!isFirst && lineStyleDefined)
						lineStyleDefined = (lineStyle == border_ls);
					lineStyle = border_ls;
				}
				else
					lineStyle = BorderLineStyle.None;

				isFirst = false;
			}

			#region Data

			internal ColorValue color;
			internal BorderLineStyle lineStyle;
			internal bool colorDefined;
			internal bool lineStyleDefined;

			// isFirst is set while the first border is being read, so that
			// its values are taken as they are; later borders keep a value
			// defined only when it matches.
			internal bool isFirst;

			#endregion
		}		
	}

	// ListBinding
	// -----------

	internal partial class ListBinding : BindingBase
	{
		private partial class EnumListItem : RENNOTIA.Windows.Forms.EnumDetail<NumberFormatCategory> 
		{
			internal EnumListItem(string A_1, NumberFormatCategory A_2) 
				: base(A_1, A_2)
			{
				items = new System.Collections.Generic.List<string>();
			}

			internal void AddIfMatches
				(string name, 
			 	 NumberFormatCategory targets)
			{
				bool okay;
				// All accepts every name, Custom accepts only an exact match, and any other
				// category accepts targets that share at least one flag bit. For example, a value
				// of Date accepts targets Date|Time.
				if(Value == NumberFormatCategory.All)
					okay = true;
				else if(Value == NumberFormatCategory.Custom)
					okay = targets == Value;
				else
					okay = ((targets & Value) != 0);

				if(okay)
					Items().Add(name);
			}

			internal void ClearItems()
			{
				Items().Clear();
			}

			internal bool ContainsItem(string A_1)
			{
				return Items().Contains(A_1);
			}

			// Items()
			internal System.Collections.Generic.List<string> Items()
			{
				return items;
			}
		}
	}
}
