using System;

/// <summary>
/// How a window reads the point it converts to and from cell coordinates: relative to the window
/// (ᜀ) or to the screen (ᜁ).
/// </summary>
internal enum ᝂ
{
	ᜀ,
	ᜁ
}

internal partial class BondFunctions
{
	/// <summary>A source of formula names (a defined name of the workbook).</summary>
	internal interface INameSource
	{
	}

	/// <summary>
	/// A three-argument function that works on date serials and so depends on the workbook's date
	/// system. The date system is part of its value: two calls that differ only in it are not the
	/// same formula.
	/// </summary>
	internal abstract class ExtendedFormula : TernaryFunction
	{
		private readonly bool uses1904DateSystem;

		protected ExtendedFormula(Criteria.CriteriaOperator op, FunctionFlags flags, Expression first, Expression second, Expression third, bool uses1904)
			: base(op, flags, first, second, third)
		{
			this.uses1904DateSystem = uses1904;
		}

		protected bool Uses1904DateSystem()
		{
			return this.uses1904DateSystem;
		}

		internal override bool IsEquivalentTo(Expression other)
		{
			return base.IsEquivalentTo(other) && this.Uses1904DateSystem() == ((ExtendedFormula)other).Uses1904DateSystem();
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(base.GetHashCode(), this.Uses1904DateSystem() ? 1 : 3);
		}
	}

	/// <summary>
	/// The coupon periods of a bond from settlement to maturity, in the units the price formulas
	/// use: the number of coupons a year, whole periods, and fractions of a period (each measured
	/// in the length of its own period).
	/// </summary>
	internal struct CouponSchedule
	{
		private int frequency;

		/// <summary>Whole coupon periods that remain to be paid.</summary>
		private int periods;

		/// <summary>Quasi-coupon periods that the odd period spans.</summary>
		private int quasiPeriods;

		/// <summary>Whole quasi-periods between the next coupon and the first one (long odd first period).</summary>
		private int shift;

		/// <summary>From settlement to the next coupon: the exponent of the first discount.</summary>
		private double toNextCoupon;

		/// <summary>From the start of the period to settlement: the accrued part.</summary>
		private double accrued;

		/// <summary>The length of the odd period.</summary>
		private double oddPeriod;

		internal void ᜀ(int value)
		{
			this.frequency = value;
		}

		internal int ᜀ()
		{
			return this.frequency;
		}

		internal void ᜁ(int value)
		{
			this.periods = value;
		}

		internal int ᜃ()
		{
			return this.periods;
		}

		internal void ᜂ(int value)
		{
			this.quasiPeriods = value;
		}

		internal int ᜅ()
		{
			return this.quasiPeriods;
		}

		internal void ᜃ(int value)
		{
			this.shift = value;
		}

		internal int ᜆ()
		{
			return this.shift;
		}

		internal void ᜁ(double value)
		{
			this.toNextCoupon = value;
		}

		internal double ᜂ()
		{
			return this.toNextCoupon;
		}

		internal void ᜀ(double value)
		{
			this.accrued = value;
		}

		internal double ᜁ()
		{
			return this.accrued;
		}

		internal void ᜂ(double value)
		{
			this.oddPeriod = value;
		}

		internal double ᜄ()
		{
			return this.oddPeriod;
		}
	}

	internal sealed partial class Criteria
	{
		internal partial struct FormulaWriter
		{
			/// <summary>The last row index the target file format holds (65535 or 1048575).</summary>
			internal int MaxRow
			{
				get { return this.Tag; }
				set { this.Tag = value; }
			}

			/// <summary>The last column index the target file format holds (255 or 16383).</summary>
			internal int MaxColumn
			{
				get { return this.Code; }
				set { this.Code = (short)value; }
			}

			private CriteriaOperator rootClass;
			private int attached;
			private int row;

			/// <summary>
			/// The class the engine gives the root of an array formula before its tokens are
			/// written (ArrayResult, the array class bits). Kept with the writer, not written: the
			/// ARRAY record holds the formula's tokens as they are (see ReadArrayFormula).
			/// </summary>
			internal void ᜀ(CriteriaOperator rootClass)
			{
				this.rootClass = rootClass;
			}

			internal CriteriaOperator RootClass()
			{
				return this.rootClass;
			}

			/// <summary>The first of the two values the engine sets up for an array formula (1); kept, not written.</summary>
			internal void Attach(int value)
			{
				this.attached = value;
			}

			internal int Attached()
			{
				return this.attached;
			}

			/// <summary>The second of the two values the engine sets up for an array formula (2); kept, not written.</summary>
			internal void SetRow(int value)
			{
				this.row = value;
			}

			internal int Row()
			{
				return this.row;
			}

			/// <summary>A token's kind: its first byte.</summary>
			internal void WriteToken(CriteriaOperator kind)
			{
				this.WriteByte((int)kind);
			}

			internal void WriteTokenKind(CriteriaOperator kind)
			{
				this.WriteToken(kind);
			}

			/// <summary>Room for count more bytes: the buffer doubles while it is too small.</summary>
			internal void EnsureCapacity(int count)
			{
				if (this.buffer == null)
				{
					this.buffer = new byte[Math.Max(128, count)];
				}
				if (this.position + count > this.buffer.Length)
				{
					Array.Resize(ref this.buffer, Math.Max(this.buffer.Length * 2, this.position + count));
				}
			}

			/// <summary>Zero bytes where a token has room it does not use.</summary>
			internal void WritePadding(int count)
			{
				for (int i = 0; i < count; i++)
				{
					this.WriteByte(0);
				}
			}
		}
	}
}
