/*
 * Splits a single status byte into eight named flags and keeps the raw byte in Byte.
 */
using System.Collections;
namespace ZenmeTia.Helpers
{
    internal class ReservedByte
    {
        public byte Byte { get; private set; }

        public bool IsServiceReceiptOpen { get; private set; }

        public bool WillCommandFinish { get; private set; }

        public bool IsPrinterOutOfPaper { get; private set; }

        public bool IsReceiptForPayment { get; private set; }

        public bool IsPrinterFiscalized { get; private set; }

        public bool IsShiftOpen { get; private set; }

        public bool IsReceiptOpen { get; private set; }

        public bool IsPrinterPersonalized { get; private set; }

        public ReservedByte(byte reserved)
        {
            Byte = reserved;
            // A BitArray built from a byte array puts the least significant bit at index 0, so
            // 0x20 sets only index 5.
            var bitArray = new BitArray(new[] { Byte });
            IsServiceReceiptOpen = bitArray[0];
            WillCommandFinish = bitArray[1];
            IsPrinterOutOfPaper = bitArray[2];
            IsReceiptForPayment = bitArray[3];
            IsPrinterFiscalized = bitArray[4];
            IsShiftOpen = bitArray[5];
            IsReceiptOpen = bitArray[6];
            // Bit 7 is read inverted: a clear bit means personalized. So 0x20 yields IsShiftOpen
            // and IsPrinterPersonalized true and the rest false.
            IsPrinterPersonalized = !bitArray[7];
        }
    }
}
