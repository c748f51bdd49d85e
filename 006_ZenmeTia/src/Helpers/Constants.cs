/*
 * Byte values of the standard ASCII control characters of the same names, shared as compile-time
 * constants.
 */
namespace ZenmeTia.Helpers
{
    internal class Constants
    {
        public const byte ACK = 0x06;

        public const byte DLE = 0x10;

        public const byte ENQ = 0x05;

        public const byte ETX = 0x03;

        public const byte NAK = 0x15;

        public const byte STX = 0x02;

        public const byte SYN = 0x16;
    }
}
