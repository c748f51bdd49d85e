using System;
using SpreadsheetGear.Charts;


#endregion

//****************************************************************
#region internal delegate void Callback

internal delegate void Callback();

