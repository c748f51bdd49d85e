namespace SpreadsheetGear.Shapes {
	///<summary>Specifies how an object is anchored to the sheet.</summary>
	public enum Placement {
		///<summary>The object doesn't move or size with its anchor cells.</summary>
		FreeFloating,
		///<summary>The object moves with its anchor cells, but doesn't size with them.</summary>
		Move,
		///<summary>The object moves and sizes with its anchor cells.</summary>
		MoveAndSize
	};
}
