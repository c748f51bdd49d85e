namespace SpreadsheetGear.CustomFunctions
{
	public abstract class Function
	{
		/// <summary>
		/// Evaluates the function.
		/// </summary>
		/// <param name="arguments">The function arguments.</param>
		/// <param name="result">The result value(s), which is an array type if the Function was constructed with ValueType.Array in its constructor, and which can be of any supported ValueType.</param>
		public abstract void Evaluate(IArguments arguments, IValue result);

		/// <summary>
		/// The name is stored upper-cased, so "MyFunc" and "MYFUNC" give the same Name; a null name
		/// throws.
		/// </summary>
		protected Function(string name, Volatility volatility, ValueType returnType)
		{
			this.name = name.ToUpper();
			this.volatility = volatility;
			this.returnType = returnType;
		}

		/// <summary>
		/// The return type of the function.  This is the type or types of objects inserted in the IValue object that is passed to the Function.Evaluate override.
		/// </summary>
		public ValueType ReturnType
		{
			get { return returnType; }
		}

		public Volatility Volatility
		{
			get { return volatility; }
		}

		public string Name
		{
			get { return name; }
		}

		private string name;
		private ValueType returnType;
		private Volatility volatility;
	}
}
