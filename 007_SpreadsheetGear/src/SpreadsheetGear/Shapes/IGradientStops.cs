using System.Drawing;
using System.Collections;
using SpreadsheetGear.Themes;
using System.Collections.Generic;

namespace SpreadsheetGear.Shapes {
	///<summary>IGradientStops.</summary>
	public interface IGradientStops : IEnumerable<IGradientStop> {

		///<summary>Returns the number of IGradientStop objects in a collection of IGradientStops objects.</summary>
		int Count { get; }

		///<summary>Returns the gradient stop at the index.</summary>
		IGradientStop this[int index] { get; }

		///<summary>Deletes a gradient stop.</summary>
		void Delete(int index);

		///<summary>Inserts a new gradient stop.</summary>
		void Insert(Color rgb, double position);
		/// <summary>
		/// Overload of Insert that also sets the new stop's transparency; position is given as a
		/// double here, while IGradientStop stores it as a float.
		/// </summary>
		void Insert(Color rgb, double position, double transparency);

		///<summary>Inserts the IGradientStop object at the specified position.</summary>
		void InsertAt(int index, Color rgb, double position);
		/// <summary>
		/// Overload of InsertAt that also sets the new stop's transparency, with the same
		/// double-to-float difference for position and transparency as Insert.
		/// </summary>
		void InsertAt(int index, Color rgb, double position, double transparency);
	};
}
