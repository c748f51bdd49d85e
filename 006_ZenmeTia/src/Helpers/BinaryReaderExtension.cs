/*
 * Reads five-byte little-endian amounts stored in hundredths and returns them as decimals.
 */
namespace ZenmeTia.Helpers
{
    using System;
    using System.IO;

    internal static class BinaryReaderExtension
    {
        public static decimal Read5Decimal(this BinaryReader reader)
        {
            // Three zero bytes pad the five bytes read to eight for ToInt64, so the value is never
            // negative. On a little-endian machine the bytes 10 27 00 00 00 give 10000, which is
            // returned as 100.00.
            var decBytes = new byte[] { reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), 0x00, 0x00, 0x00 };
            decimal num = BitConverter.ToInt64(decBytes, 0);
            return decimal.Divide(num, 100);
        }

        /// <summary>
        /// Reads size values one after another; a size of 0 gives an empty array, and each value
        /// consumes five bytes.
        /// </summary>
        public static decimal[] Read5DecimalArray(this BinaryReader reader, int size)
        {
            var result = new decimal[size];
            for (int i = 0; i < size; i++)
            {
                result[i] = reader.Read5Decimal();
            }

            return result;
        }
    }
}
