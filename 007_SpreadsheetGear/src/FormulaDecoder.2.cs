/*
 * Holds the calculation state of a formula engine: chains of dirty and volatile cells, registered
 * custom functions, interned formulas and bindings, and a shared evaluation scope. Change
 * notifications fan out to both chains and to Primary, Lower and Upper. CalculateChains walks the
 * dirty chain and then the volatile chain, guarded by a flag. The evaluate entry points each
 * position Scope.Builder at a cell, a row and column, or the origin, and then share EvaluateCore.
 * EvaluateCore resets that one builder, sets grid limits, evaluates, and reads the results back
 * from it, so evaluations must not overlap.
 */
using System.Collections.Generic;
using SpreadsheetGear;

internal sealed partial class FormulaDecoder : LayoutNode {
	internal readonly CalcEngine Engine;
	internal CellChain DirtyChain;
	internal CellChain VolatileChain;
	internal EvalScope Scope;
	private bool isChainBuilt;
	private Dictionary<string, SpreadsheetGear.CustomFunctions.Function> functionsByName;
	private SpreadsheetGear.CustomFunctions.Function cachedFunction;
	private bool FullRecalcRequested;
	internal bool HasChanges;
	private bool functionsChanged;
	private bool isFixed;
	private TokenInterner<BondFunctions.ArgumentDescriptor>.Bucket formulas;
	private TokenInterner<BondFunctions.IBinding>.Bucket bindings;
	internal BondFunctions.AreaReference.DependencyLink Session;
	internal void RemoveCustomFunction(SpreadsheetGear.CustomFunctions.Function function) {
		// A function matching the cached one only empties the cache slot. Any other function is
		// removed from the dictionary by its Name.
		if ((object)function != (object)cachedFunction) {
			functionsByName.Remove(function.Name);
		}
		else {
			cachedFunction = null;
		}
		// When the calculation state is non-zero, the change is flagged and the node is
		// deactivated.
		if (Engine.CalculationState() != 0) {
			FlagFunctionsChanged();
			Deactivate();
		}
	}
	internal void RemoveFormula(BondFunctions.ArgumentDescriptor formula) {
		formulas.Remove(formula);
	}
	internal void RemoveBinding(BondFunctions.IBinding binding) {
		bindings.Remove(binding);
	}
	internal void NotifyChange(ChangeEvent change) {
		DirtyChain.Notify(change);
		VolatileChain.Notify(change);
		Primary.Notify(change);
		Lower.Notify(change);
		Upper.Notify(change);
	}
	/// <summary>
	/// Only VolatileFormula instances are refreshed. Other descriptors are ignored.
	/// </summary>
	internal void RefreshVolatile(BondFunctions.ArgumentDescriptor formula) {
		BondFunctions.VolatileFormula volatileFormula = formula as BondFunctions.VolatileFormula;
		if (volatileFormula != null) {
			volatileFormula.Refresh();
		}
	}
	internal void RefreshAllVolatile() {
		formulas.ForEachUnordered(RefreshVolatile);
	}
	/// <summary>
	/// While isChainBuilt is set, repeat calls do nothing.
	/// </summary>
	internal void CalculateChains() {
		if (!isChainBuilt) {
			Calculation2.CellNode[] nodes = Engine.GetCellNodes();
			int index = DirtyChain.First();
			// An index of 0 ends a chain, and each node's Next gives the following index. If First
			// returns 5, nodes[5].Next() returns 9, and nodes[9].Next() returns 0, then cells 5
			// and 9 are calculated.
			while (index != 0) {
				nodes[index].Calculate();
				index = nodes[index].Next();
			}
			// The volatile chain is reset before it is walked and cleared afterwards, so its cells
			// are calculated once per pass.
			VolatileChain.Reset(false);
			int volatileIndex = VolatileChain.First();
			while (volatileIndex != 0) {
				nodes[volatileIndex].Calculate();
				volatileIndex = nodes[volatileIndex].Next();
			}
			VolatileChain.Clear();
			isChainBuilt = true;
		}
	}
	internal void MergeDirtyChain() {
		VolatileChain.Merge(DirtyChain);
	}
	internal override void MarkEnabled() {
		base.MarkEnabled();
		Upper.Clear();
		UpdateState();
	}
	internal void RequestFullRecalc() {
		FullRecalcRequested = true;
	}
	internal void FlagFunctionsChanged() {
		functionsChanged = true;
	}
	internal void FlagNamesChanged() {
		isFixed = true;
	}
	internal void EvaluateReference(ref ReferenceBuilder builder, Calculation2.CellCalculation cell, BondFunctions.ArgumentDescriptor formula, ReferenceStyle style, ref EvalState state) {
		builder.SetCell(cell);
		builder.Style = style;
		formula.FormatRange(ref builder, null, ref state);
		// The cell is cleared so the builder does not carry it into its next use.
		builder.ClearCell();
	}
	internal void EvaluateRange(ref ReferenceBuilder builder, BiffSheet sheet, int row, int column, BondFunctions.ArgumentDescriptor formula, ReferenceStyle style, ref EvalState state) {
		builder.SetSheet(sheet);
		builder.SetBaseRow(row);
		builder.SetRow(row);
		builder.SetBaseColumn(column);
		builder.SetColumn(column);
		builder.Style = style;
		formula.FormatRange(ref builder, null, ref state);
		// Only the sheet is cleared afterwards. The row and column values stay set on the builder.
		builder.SetSheet((BiffSheet)null);
	}
	internal void EvaluateCell(Calculation2.CellCalculation cell, bool isArray, out BondFunctions.ArgumentContext.ResultStore result, out BondFunctions.ArgumentContext.ResultStore secondary) {
		Scope.Builder.SetCell(cell);
		EvaluateCore(cell.GetFormula(), false, isArray, false, out result, out secondary);
		Scope.Builder.ClearCell();
	}
	internal void EvaluateAt(int row, int column, BondFunctions.ArgumentDescriptor formula, bool reset, bool isArray, out BondFunctions.ArgumentContext.ResultStore result, out BondFunctions.ArgumentContext.ResultStore secondary) {
		Scope.Builder.SetRow(row);
		Scope.Builder.SetColumn(column);
		EvaluateCore(formula, reset, isArray, false, out result, out secondary);
	}
	internal void EvaluateFormula(BondFunctions.ArgumentDescriptor formula, bool reset, bool isArray, out BondFunctions.ArgumentContext.ResultStore result, out BondFunctions.ArgumentContext.ResultStore secondary) {
		// Evaluates at the origin, with the smaller legacy grid limits.
		Scope.Builder.SetColumn(0);
		Scope.Builder.SetRow(0);
		EvaluateCore(formula, reset, isArray, true, out result, out secondary);
	}
	private void EvaluateCore(BondFunctions.ArgumentDescriptor formula, bool reset, bool isArray, bool legacyLimits, out BondFunctions.ArgumentContext.ResultStore result, out BondFunctions.ArgumentContext.ResultStore secondary) {
		Scope.Builder.IsArray = isArray;
		Scope.Builder.Result.Reset(reset);
		if (!legacyLimits) {
			// These are zero-based last indexes: 1048575 and 16383 give a 1,048,576 by 16,384
			// grid, while 65535 and 255 give 65,536 by 256.
			Scope.Builder.Result.MaxRow = 1048575;
			Scope.Builder.Result.MaxColumn = 16383;
		}
		else {
			Scope.Builder.Result.MaxRow = 65535;
			Scope.Builder.Result.MaxColumn = 255;
		}
		// The secondary store and the operand count are cleared on every call, whatever the reset
		// argument is.
		Scope.Builder.Secondary.Reset(false);
		Scope.Builder.Operands.SetCount(0);
		// Array formulas get an ArrayResult function with 1 row and 2 columns preset before
		// evaluation.
		if (formula.IsArrayFormula()) {
			Scope.Builder.Result.SetFunction(BondFunctions.ArgumentContext.FunctionDef.ArrayResult);
			Scope.Builder.Result.SetRows(1);
			Scope.Builder.Result.SetColumns(2);
		}
		formula.Evaluate(ref Scope.Builder);
		result = Scope.Builder.Result;
		secondary = Scope.Builder.Secondary;
	}
}
