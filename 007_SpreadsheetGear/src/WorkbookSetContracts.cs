using System;

/// <summary>
/// What the workbook set offers to the parts that walk every workbook: the pending-notification
/// flag and a pass over every shape of every sheet.
/// </summary>
internal interface IWorkbookSetHost
{
    bool PendingNotification { get; set; }

    void ForEachShape(Action<ShapeSortKey> action);
}

/// <summary>
/// A calculation queued on the thread pool; Run is called once on a pool thread.
/// </summary>
internal interface IBackgroundCalculation
{
    void Run();
}

/// <summary>
/// What changed in the workbook set, as told to its command manager: the calculation options, the
/// reference style, the set's disposal, or the set's own settings.
/// </summary>
internal enum ApplicationEvent
{
    ᜀ = 0,
    ᜁ = 1,
    ᜂ = 2,
    Value3 = 3,
}
