using ZenmeTia.Helpers;

namespace ZenmeTia.Packets
{
    /// <summary>
    /// One frame of the serial protocol: a request carries No, Code and Parameters; a reply
    /// carries No, Code, Status, Result, the reserved status byte and Data.
    /// </summary>
    internal class Packet
    {
        public byte No { get; set; }

        public byte Code { get; set; }

        public byte[] Parameters { get; set; } = new byte[0];

        public byte Status { get; set; }

        public byte Result { get; set; }

        public ReservedByte Reserved { get; set; }

        public byte[] Data { get; set; } = new byte[0];
    }
}
