namespace SpreadsheetGear.Shapes {
	///<summary>IGroupShapes.</summary>
	public interface IGroupShapes {

		///<summary>Returns the number of shapes within the given IShape.</summary>
		int Count { get; }
	};
}
