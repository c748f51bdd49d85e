using Microsoft.Extensions.Logging;
using RENLAREX.FiscalPrinter.Standart.Properties;
using ZenmeTia.Domain;
using ZenmeTia.Enums;
using ZenmeTia.Helpers;
using ZenmeTia.Interfaces;
using ZenmeTia.Packets;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace ZenmeTia
{
    /// <summary>
    /// Members the other parts of the class call or the interface names: the helpers of the
    /// exchange, the licence check, the five device commands, and the fiscal-memory packets read
    /// as XML and as the visual Z report.
    /// </summary>
    public partial class FiscalPrinter : IFiscalPrinter_v1
    {
        /// <summary>
        /// Name of the embedded view that turns a Z report into HTML.
        /// </summary>
        private const string ReportZXsltResource = "ZenmeTia.Reports.ReportZ.xslt";

        /// <summary>
        /// Tax rates read on Connect; Sale takes the rate of each group from them.
        /// </summary>
        private TaxRates InitialTaxRates
        {
            get { return initialTaxRates; }
            set { initialTaxRates = value; }
        }

        /// <summary>
        /// Path of the last visual report written by GenerateVisualReportZ.
        /// </summary>
        public string LastPathVisualChecks
        {
            get { return lastPathVisualChecks; }
            set { lastPathVisualChecks = value; }
        }

        /// <summary>
        /// Serial number of the printer, read from the short status.
        /// </summary>
        public string SerialNum
        {
            get { return ReadStatusShort().SerialNo; }
        }

        /// <summary>
        /// The licence is bound to the printer, and the repository holds no licence data, so the
        /// check refuses every printer.
        /// </summary>
        private bool CheckLic(out string error)
        {
            error = "no licence data is installed for this printer";
            return false;
        }

        /// <summary>
        /// In debug mode every frame sent and every byte received goes to the caller's log.
        /// </summary>
        private void WriteToLog(byte direction, string data, string method)
        {
            if (!flagDebugMode)
            {
                return;
            }

            string arrow = direction == DirectionOperation.Sending ? ">>" : "<<";
            LogMethodHook?.Invoke(LogLevel.Debug, $"{arrow} {method} {data}");
        }

        /// <summary>
        /// Dash-separated hex pairs, for example bytes 2 and 255 give "02-FF".
        /// </summary>
        private string ByteArrayToString(byte[] bytes)
        {
            return BitConverter.ToString(bytes);
        }

        /// <summary>
        /// 0xFF is the answer of a modem that did not respond; other codes are the modem's own.
        /// </summary>
        private string GetErrorMessageFromModem(byte code)
        {
            return code == 0xFF ? Resources.ModemNoAnswer : string.Format(Resources.ModemError, code);
        }

        private string GetErroMessageFromPersonalization(int code)
        {
            return string.Format(Resources.PersonalizationError, code);
        }

        private string GetModemTaskMessage(byte task)
        {
            return string.Format(Resources.ModemTask, task);
        }

        /// <summary>
        /// Control characters and characters that code page 866 cannot print are sent as spaces.
        /// </summary>
        private string ReplaceBadSymbols(string text)
        {
            if (text == null)
            {
                return null;
            }

            return new string(text.Select(c => char.IsControl(c) || _encoding.GetString(_encoding.GetBytes(new[] { c }))[0] != c ? ' ' : c).ToArray());
        }

        /// <summary>
        /// Reads a fiscal-memory packet part by part, like GetPacketXml, and returns its bytes as
        /// stored.
        /// </summary>
        private byte[] GetRawPacket(int packID)
        {
            lock (objectLock)
            {
                var response = new List<byte>();
                for (var i = 0; i < 10; i++)
                {
                    try
                    {
                        var data = new List<byte>();
                        data.AddRange(BitConverter.GetBytes((ushort)0));
                        data.AddRange(BitConverter.GetBytes((ushort)9));
                        data.Add(0x1f);
                        data.AddRange(BitConverter.GetBytes(packID));
                        data.AddRange(BitConverter.GetBytes(i));
                        SendData(new Packet { No = OperationNo, Code = 0x35, Parameters = data.ToArray() }, MethodBase.GetCurrentMethod().Name);
                        response.AddRange(ReceiveModemData().Data.Skip(3));
                    }
                    catch
                    {
                        break;
                    }
                }

                return response.ToArray();
            }
        }

        public int GetLastZReport()
        {
            return ReadDayReport().ZReportNo;
        }

        public uint GetPacketByZReportNumber(ushort programmingPassword, ushort zreportNumber)
        {
            return SearchPacketNoInFiscalMemory(programmingPassword, zreportNumber, FiscalMemoryPacketType.ZReport, 0);
        }

        /// <summary>
        /// The modem log counts the packets written to the modem's card and those sent on, and
        /// the seconds since the last sending.
        /// </summary>
        public WriteSendChecks GetWriteAndSendPackages()
        {
            lock (objectLock)
            {
                var logs = ReadModemLogs(0);
                return new WriteSendChecks
                {
                    CountWrite = BitConverter.ToInt32(logs.SD_Part_High, 0),
                    CountSend = BitConverter.ToInt32(logs.SD_Part_Low, 0),
                    LastSend = DateTime.Now.AddSeconds(-BitConverter.ToInt32(logs.Time_Elapsed, 0))
                };
            }
        }

        public void SetContrast(byte value)
        {
            ExecuteCommand(CommandType.SetContrast, new[] { value });
        }

        public void SetEnergySave(int value)
        {
            ExecuteCommand(CommandType.SetEnergySave, BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Loads the glyphs startSim..endSim of a font; the parameters are the 2-byte password,
        /// the font type, the first and last symbol, then the glyph data.
        /// </summary>
        public void LoadFont(ushort reportPassword, byte FontType, byte startSim, byte endSim, byte[] data)
        {
            var parameters = new List<byte>();
            parameters.AddRange(BitConverter.GetBytes(reportPassword));
            parameters.Add(FontType);
            parameters.Add(startSim);
            parameters.Add(endSim);
            parameters.AddRange(data);
            ExecuteCommand(CommandType.LoadFont, parameters.ToArray());
        }

        public void WriteFont(byte[] Font)
        {
            ExecuteCommand(CommandType.WriteFont, Font);
        }

        public void StartUpdateFirmware()
        {
            ExecuteCommand(CommandType.StartUpdateFirmware, new byte[0]);
        }

        private void ExecuteCommand(CommandType command, byte[] parameters)
        {
            lock (objectLock)
            {
                SendData(new Packet { No = OperationNo, Code = (byte)command, Parameters = parameters }, command.ToString());
                BuildFromReceived();
            }
        }

        /// <summary>
        /// Reads one fiscal-memory packet and returns it as XML: a Packet element holding the
        /// parts that Utils.ParsePacket found.
        /// </summary>
        public XDocument GetPacketXDocument(int NumberPackage, CancellationToken cancellationToken = default, Action<bool> progress = null)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var packet = Utils.ParsePacket(Encoding.ASCII.GetBytes(GetPacketXml(NumberPackage)), NumberPackage, out List<Exception> exceptions);
            var text = new StringBuilder();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("Packet");
                packet.WriteXml(writer);
                writer.WriteEndElement();
            }

            progress?.Invoke(true);
            return XDocument.Parse(text.ToString());
        }

        /// <summary>
        /// Reads the packets beginRange..endRange; progress receives the percentage done.
        /// </summary>
        public List<XDocument> GetListXDocumentPackage(int beginRange, int endRange, CancellationToken cancellationToken = default, Action<int> progress = null)
        {
            var documents = new List<XDocument>();
            for (var number = beginRange; number <= endRange; number++)
            {
                documents.Add(GetPacketXDocument(number, cancellationToken));
                progress?.Invoke((number - beginRange + 1) * 100 / (endRange - beginRange + 1));
            }

            return documents;
        }

        /// <summary>
        /// Reads the packets of the shift closed by Z report numberPackage: they run from the one
        /// after the previous Z report up to its own, and that range is handed back.
        /// </summary>
        public List<XDocument> GetListXDocumentPackage(int numberPackage, ref int startIndex, ref int endIndex, CancellationToken cancellationToken = default, Action<int> progress = null)
        {
            startIndex = GetCollPacksZ(numberPackage - 1) + 1;
            endIndex = GetCollPacksZ(numberPackage);
            return GetListXDocumentPackage(startIndex, endIndex, cancellationToken, progress);
        }

        public XDocument GetXMLReportZ(int NumberZReport, CancellationToken cancellationToken = default, Action<bool> progress = null)
        {
            int startIndex = 0;
            int endIndex = 0;
            var report = BuildReportZ(NumberZReport, GetListXDocumentPackage(NumberZReport, ref startIndex, ref endIndex, cancellationToken));
            progress?.Invoke(true);
            return report;
        }

        public void GenerateVisualReportZ(int beginRange, int endRange, CancellationToken cancellationToken = default, Action<int> progress = null)
        {
            for (var number = beginRange; number <= endRange; number++)
            {
                int startIndex = 0;
                int endIndex = 0;
                GenerateVisualReportZ(number, ref startIndex, ref endIndex, cancellationToken);
                progress?.Invoke((number - beginRange + 1) * 100 / (endRange - beginRange + 1));
            }
        }

        /// <summary>
        /// Writes the Z report as HTML into PathFolderForVisualReport and keeps its path in
        /// LastPathVisualChecks.
        /// </summary>
        public void GenerateVisualReportZ(int NumberZReport, ref int startIndex, ref int endIndex, CancellationToken cancellationToken = default, Action<int> progress = null)
        {
            var report = BuildReportZ(NumberZReport, GetListXDocumentPackage(NumberZReport, ref startIndex, ref endIndex, cancellationToken, progress));
            var path = Path.Combine(pathVisualChecks, $"ReportZ_{NumberZReport}.html");
            File.WriteAllText(path, Utils.GetReportHtml(report.ToString(), ReportZXsltResource));
            lastPathVisualChecks = path;
        }

        private static XDocument BuildReportZ(int numberZReport, List<XDocument> packets)
        {
            return new XDocument(new XElement("ReportZ", new XAttribute("Number", numberZReport), packets.Select(p => p.Root)));
        }
    }
}
