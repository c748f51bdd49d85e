// Stand-in support, not part of the driver: the pseudo-terminal the stand-in printer sits on.
using System;
using System.Runtime.InteropServices;

namespace FiscalPrinterStandIn
{
    /// <summary>
    /// A pseudo-terminal pair: the device reads and writes the master side, a program opens
    /// SlaveName as its serial port.
    /// </summary>
    internal sealed class PseudoTerminal : IDisposable
    {
        private const int ReadWrite = 2;
        private const int NoControllingTerminal = 0x100;
        private const short PollIn = 1;

        private readonly int master;
        private readonly int slave;

        public PseudoTerminal()
        {
            master = posix_openpt(ReadWrite | NoControllingTerminal);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
            {
                throw new InvalidOperationException("no pseudo-terminal: errno " + Marshal.GetLastWin32Error());
            }

            SlaveName = Marshal.PtrToStringAnsi(ptsname(master));
            // The device keeps the slave side open itself, so the master stays readable while no
            // program has the port open, and puts it in raw mode so that no byte is changed.
            slave = open(SlaveName, ReadWrite | NoControllingTerminal);
            var attributes = new byte[256];
            tcgetattr(slave, attributes);
            cfmakeraw(attributes);
            tcsetattr(slave, 0, attributes);
        }

        public string SlaveName { get; }

        /// <summary>
        /// Waits up to timeoutMs for bytes and returns what arrived; an empty array when none did.
        /// </summary>
        public byte[] Read(int timeoutMs)
        {
            var poll = new PollFd { Fd = master, Events = PollIn };
            if (Poll(ref poll, 1, timeoutMs) <= 0 || (poll.Revents & PollIn) == 0)
            {
                return new byte[0];
            }

            var buffer = new byte[4096];
            long count = (long)read(master, buffer, (IntPtr)buffer.Length);
            if (count <= 0)
            {
                return new byte[0];
            }

            Array.Resize(ref buffer, (int)count);
            return buffer;
        }

        public void Write(byte[] bytes)
        {
            var offset = 0;
            while (offset < bytes.Length)
            {
                var rest = new byte[bytes.Length - offset];
                Array.Copy(bytes, offset, rest, 0, rest.Length);
                long written = (long)write(master, rest, (IntPtr)rest.Length);
                if (written <= 0)
                {
                    throw new InvalidOperationException("pseudo-terminal write failed: errno " + Marshal.GetLastWin32Error());
                }

                offset += (int)written;
            }
        }

        public void Dispose()
        {
            close(slave);
            close(master);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int Fd;
            public short Events;
            public short Revents;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int posix_openpt(int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int grantpt(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int unlockpt(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr ptsname(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int open(string path, int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int close(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc", EntryPoint = "poll", SetLastError = true)]
        private static extern int Poll(ref PollFd fds, uint count, int timeoutMs);

        [DllImport("libc", SetLastError = true)]
        private static extern int tcgetattr(int fd, byte[] termios);

        [DllImport("libc", SetLastError = true)]
        private static extern int tcsetattr(int fd, int actions, byte[] termios);

        [DllImport("libc")]
        private static extern void cfmakeraw(byte[] termios);
    }
}
