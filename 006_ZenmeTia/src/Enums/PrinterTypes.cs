/*
 * Internal list of printer models; None is the default value.
 */
namespace ZenmeTia.Enums
    {
    internal enum PrinterTypes
        {
        None,
        RENLAREX1000,
        RENLAREX5000,
        RENLAREX7000
        }

    }
