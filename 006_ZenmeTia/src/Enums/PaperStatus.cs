/*
 * Paper and cover states that ReadPaperStatus returns together with an error text.
 */
namespace ZenmeTia.Enums
    {
    public enum PaperStatus
        {
        None,
        ErrorConnectToPrinter,
        PaperEnds,
        PaperEnded,
        CoverOpened,
        PaperDoesNotEndYet
        }
    }
