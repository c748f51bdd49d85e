/*
 * Names the shape kinds that IShape.Type returns; values count up from zero in declaration order,
 * so inserting a member renumbers all later ones.
 */
namespace SpreadsheetGear.Shapes {
	///<summary>ShapeType</summary>
	public enum ShapeType {
		///<summary>An autoshape.</summary>
		AutoShape,
		Callout,
		Canvas,
		Chart,
		Comment,
		Diagram,
		EmbeddedOLEObject,
		FormControl,
		FreeForm,
		Group,
		Line,
		LinkedOLEObject,
		LinkedPicture,
		Media,
		OLEControlObject,
		Picture,
		Placeholder,
		ScriptAnchor,
		///<summary>Several different ShapeTypes.</summary>
		ShapeTypeMixed,
		Table,
		///<summary>A text box.</summary>
		TextBox,
		TextEffect,
	}
}
