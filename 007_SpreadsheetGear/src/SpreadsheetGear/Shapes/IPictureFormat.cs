namespace SpreadsheetGear.Shapes {
	///<summary>IPictureFormat</summary>
	public interface IPictureFormat {
	};
}
