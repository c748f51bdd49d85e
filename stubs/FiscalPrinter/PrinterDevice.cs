// Stand-in for the fiscal printer, not part of the driver: the link layer. It reads the frames
// the driver sends on the pseudo-terminal and answers them in the driver's framing.
using System;
using System.Collections.Generic;
using System.Threading;

namespace FiscalPrinterStandIn
{
    /// <summary>
    /// Request: DLE STX | No Code Parameters.. CS | DLE ETX, with CS = -(No + Code + sum) and each
    /// 0x10 inside doubled. Reply: ACK DLE STX | No Code Status Result Reserved Data.. CS | DLE ETX.
    /// A frame whose checksum does not add up is answered NAK, and the driver sends it again.
    /// The logo upload of command 0x2D continues unframed: 64-byte chunks, each with its own
    /// checksum, each answered ACK ENQ until the last.
    /// </summary>
    public sealed partial class PrinterDevice : IDisposable
    {
        private const byte Ack = 0x06, Nak = 0x15, Enq = 0x05, Dle = 0x10, Stx = 0x02, Etx = 0x03;

        private readonly PseudoTerminal terminal = new PseudoTerminal();
        private readonly Thread worker;
        private readonly List<byte> frame = new List<byte>();
        private volatile bool running = true;
        private bool inFrame;
        private bool afterDle;

        // Logo upload in progress: bytes still expected, and the number of the header frame.
        private int logoRemaining;
        private byte logoNo;
        private readonly List<byte> logoChunk = new List<byte>();

        public PrinterDevice()
        {
            worker = new Thread(Run) { IsBackground = true, Name = "fiscal printer stand-in" };
            worker.Start();
        }

        /// <summary>The serial port name a program opens to reach this printer.</summary>
        public string PortName => terminal.SlaveName;

        /// <summary>Frames received whole, including those answered NAK.</summary>
        public int FramesReceived { get; private set; }

        /// <summary>Test hook: the next frames, this many, are answered NAK as if garbled on the line.</summary>
        public int NakNextFrames { get; set; }

        /// <summary>Test hook: the next reply goes out with a wrong checksum.</summary>
        public bool CorruptNextChecksum { get; set; }

        public void Dispose()
        {
            running = false;
            worker.Join();
            terminal.Dispose();
        }

        private void Run()
        {
            while (running)
            {
                foreach (var value in terminal.Read(50))
                {
                    lock (this)
                    {
                        Receive(value);
                    }
                }
            }
        }

        private void Receive(byte value)
        {
            if (logoRemaining > 0)
            {
                ReceiveLogoByte(value);
                return;
            }

            if (!inFrame)
            {
                // Outside a frame only DLE STX counts; anything else is line noise.
                if (afterDle && value == Stx)
                {
                    inFrame = true;
                    frame.Clear();
                }

                afterDle = value == Dle;
                return;
            }

            if (afterDle)
            {
                afterDle = false;
                if (value == Dle)
                {
                    frame.Add(Dle);
                }
                else if (value == Etx)
                {
                    inFrame = false;
                    Handle(frame.ToArray());
                }
                else if (value == Stx)
                {
                    frame.Clear();
                }

                return;
            }

            if (value == Dle)
            {
                afterDle = true;
            }
            else
            {
                frame.Add(value);
            }
        }

        private void Handle(byte[] body)
        {
            FramesReceived++;
            byte sum = 0;
            foreach (var b in body)
            {
                sum += b;
            }

            if (body.Length < 3 || sum != 0 || NakNextFrames > 0)
            {
                NakNextFrames = Math.Max(0, NakNextFrames - 1);
                terminal.Write(new[] { Nak });
                return;
            }

            var parameters = new byte[body.Length - 3];
            Array.Copy(body, 2, parameters, 0, parameters.Length);
            byte status = 0, result = 0;
            byte[] data;
            try
            {
                data = Execute(body[0], body[1], parameters);
                if (data == null)
                {
                    // The command answered on its own (logo upload).
                    return;
                }
            }
            catch (Refusal refusal)
            {
                status = refusal.Status;
                result = refusal.Result;
                data = new byte[0];
            }

            Reply(body[0], body[1], status, result, data);
        }

        private void Reply(byte no, byte code, byte status, byte result, byte[] data)
        {
            var body = new List<byte> { no, code, status, result, ReservedByte() };
            body.AddRange(data);
            byte sum = 0;
            foreach (var b in body)
            {
                sum += b;
            }

            byte checksum = (byte)-sum;
            if (CorruptNextChecksum)
            {
                CorruptNextChecksum = false;
                checksum ^= 0xFF;
            }

            body.Add(checksum);
            var bytes = new List<byte> { Ack, Dle, Stx };
            foreach (var b in body)
            {
                bytes.Add(b);
                if (b == Dle)
                {
                    bytes.Add(Dle);
                }
            }

            bytes.Add(Dle);
            bytes.Add(Etx);
            terminal.Write(bytes.ToArray());
        }

        private void BeginLogo(byte no, int size)
        {
            logoNo = no;
            logoRemaining = size;
            logoChunk.Clear();
            Logo.Clear();
            terminal.Write(new[] { Ack, Enq });
        }

        private void ReceiveLogoByte(byte value)
        {
            logoChunk.Add(value);
            int chunkSize = Math.Min(64, logoRemaining);
            if (logoChunk.Count < chunkSize + 1)
            {
                return;
            }

            byte sum = 0;
            foreach (var b in logoChunk)
            {
                sum += b;
            }

            logoChunk.RemoveAt(chunkSize);
            Logo.AddRange(logoChunk);
            logoChunk.Clear();
            logoRemaining -= chunkSize;
            if (sum != 0)
            {
                logoRemaining = 0;
                Reply(logoNo, 0x2D, 0, 0x13, new byte[0]);
            }
            else if (logoRemaining > 0)
            {
                terminal.Write(new[] { Ack, Enq });
            }
            else
            {
                Reply(logoNo, 0x2D, 0, 0, new byte[0]);
            }
        }

        /// <summary>A command refused with a status bit or a result code.</summary>
        private sealed class Refusal : Exception
        {
            public byte Status;
            public byte Result;
        }

        private static Refusal Fail(byte result)
        {
            return new Refusal { Result = result };
        }
    }
}
