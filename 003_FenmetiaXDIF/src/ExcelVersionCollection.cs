/*
 * Provides a single shared list of known Excel releases, filled once with fixed entries. The
 * entries run from 16.0 down to 8.0. Each entry's paths follow the pattern
 * "\\<number>\\Excel\\<area>", except where noted below.
 */
using System.Collections.Generic;

namespace Fenmetia.XDIF
{
	public class ExcelVersionCollection
		: List<ExcelVersion>
	{
		/// <summary>
		/// Built once when the type is first initialized, so every caller of Instance sees the same
		/// list, including any changes made to it later.
		/// </summary>
		static readonly ExcelVersionCollection _Instance = new ExcelVersionCollection();
		public static ExcelVersionCollection Instance { get { return _Instance; } }

		/// <summary>
		/// Being internal, this constructor can only be called inside the assembly; other callers
		/// get the prefilled Instance.
		/// </summary>
		internal ExcelVersionCollection()
		{
			// Entries are added newest first, so index 0 is 16.0 and the last index, 7, is 8.0.
			this.Add(new ExcelVersion("Office 2016/2019", 16.0, "\\16.0\\Excel\\Options", "\\16.0\\Excel\\Add-in Manager", "\\16.0\\Excel\\Security\\Trusted Locations", "\\16.0\\Excel\\Resiliency\\DisabledItems"));
			this.Add(new ExcelVersion("Office 2013", 15.0, "\\15.0\\Excel\\Options", "\\15.0\\Excel\\Add-in Manager", "\\15.0\\Excel\\Security\\Trusted Locations", "\\15.0\\Excel\\Resiliency\\DisabledItems"));
			this.Add(new ExcelVersion("Office 2010", 14.0, "\\14.0\\Excel\\Options", "\\14.0\\Excel\\Add-in Manager", "\\14.0\\Excel\\Security\\Trusted Locations", "\\14.0\\Excel\\Resiliency\\DisabledItems"));
			this.Add(new ExcelVersion("Office 2007", 12.0, "\\12.0\\Excel\\Options", "\\12.0\\Excel\\Add-in Manager", "\\12.0\\Excel\\Security\\Trusted Locations", "\\12.0\\Excel\\Resiliency\\DisabledItems"));
			// From 11.0 down, the security path is an empty string; 10.0 and older also leave the
			// disabled-items path empty.
			this.Add(new ExcelVersion("Office 2003", 11.0, "\\11.0\\Excel\\Options", "\\11.0\\Excel\\Add-in Manager", "", "\\11.0\\Excel\\Resiliency\\DisabledItems"));
			this.Add(new ExcelVersion("Office XP", 10.0, "\\10.0\\Excel\\Options", "\\10.0\\Excel\\Add-in Manager", "", ""));
			this.Add(new ExcelVersion("Office 2000", 9.0, "\\9.0\\Excel\\Options", "\\9.0\\Excel\\Add-in Manager", "", ""));
			// 8.0 is the only entry whose options path ends in "Microsoft Excel" rather than
			// "Options".
			this.Add(new ExcelVersion("Office 97", 8.0, "\\8.0\\Excel\\Microsoft Excel", "\\8.0\\Excel\\Add-in Manager", "", ""));
		}

	}
}
