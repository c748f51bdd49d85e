namespace ZenmeTia.Enums
{
    /// <summary>
    /// Command codes that the code names but does not number. The values are taken from codes
    /// the rest of the driver leaves free (it uses 0x00-0x06, 0x09, 0x0A, 0x0D, 0x0E, 0x10-0x12,
    /// 0x14-0x21, 0x24-0x26, 0x28, 0x2A-0x2E, 0x30, 0x32-0x37, 0x3C and 0x3E); the last five are
    /// the device commands of SetContrast, SetEnergySave, LoadFont, WriteFont and
    /// StartUpdateFirmware. The printer stand-in in stubs/ follows this table.
    /// </summary>
    internal enum CommandType : byte
    {
        ResetReceiptBuffer = 0x07,
        SetProductPrice = 0x08,
        GetProductInformation = 0x0B,
        SetFuelProductParameters = 0x0C,
        SetFuelSale = 0x0F,
        Comment = 0x13,
        Discount = 0x22,
        PrintEAN13Barcode = 0x23,
        PrintCode128Barcode = 0x27,
        SetAdditionalHeaderStrings = 0x29,
        SetContrast = 0x2F,
        SetEnergySave = 0x31,
        LoadFont = 0x38,
        WriteFont = 0x39,
        StartUpdateFirmware = 0x3A
    }
}
