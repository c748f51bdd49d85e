using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZenmeTia.Packets
{
    /// <summary>
    /// The modem log block read by modem subcommand 46. Each field keeps the bytes of its slot;
    /// the event log holds zero-terminated ASCII messages.
    /// </summary>
    internal class PackageModemLogs
    {
        public byte[] Bit_Status { get; } = new byte[4];

        public byte Bit_Status_lock72 { get; set; }

        public byte[] ZN { get; } = new byte[5];

        public byte[] SD_Part_High { get; } = new byte[4];

        public byte[] SD_Part_Low { get; } = new byte[4];

        public byte[] Time_Elapsed { get; } = new byte[4];

        /// <summary>
        /// The two host blocks of the log, 60 and 50 bytes, one after the other.
        /// </summary>
        public byte[] Host_byte { get; } = new byte[110];

        public byte[] Events { get; set; } = new byte[0];

        /// <summary>
        /// The messages of the event log in the order the modem wrote them.
        /// </summary>
        public List<ModemLogEntry> Logs
        {
            get
            {
                return Encoding.ASCII.GetString(Events)
                    .Split(new[] { '\0' }, System.StringSplitOptions.RemoveEmptyEntries)
                    .Select(message => new ModemLogEntry { Messsage = message })
                    .ToList();
            }
        }
    }

    internal class ModemLogEntry
    {
        public string Messsage { get; set; }
    }
}
