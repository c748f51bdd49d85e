/*
 * Builds protocol requests, sends them over a serial port and decodes the replies: stored XML
 * packets, shift packet counts, customer-display output, paper status, network settings, device
 * status and task, and fiscal-memory packet lookups. Each public command takes objectLock and
 * builds a Packet from the current OperationNo, a command code and parameters. It passes the
 * Packet to SendData, then reads the reply through BuildFromReceived or ReceiveModemData. Many
 * commands share code 0x35 and differ by the byte after a password (or two zero bytes) and a
 * 16-bit length. Private helpers convert amounts, BCD-style dates and times, advertising line
 * numbers and bitmap logos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Extensions.Logging;
using RENLAREX.FiscalPrinter.Standart.Properties;
using ZenmeTia.Domain;
using ZenmeTia.Domain.Request;
using ZenmeTia.Domain.Response;
using ZenmeTia.Enums;
using ZenmeTia.Helpers;
using ZenmeTia.Interfaces;
using ZenmeTia.Packets;

namespace ZenmeTia
{
    /// <summary>
    /// Реализация работы по протоколу
    /// </summary>
    public partial class FiscalPrinter : IFiscalPrinter_v1
    {
        #region Public

        /// <summary>
        /// Считывает пакет Xml по его порядковому номеру в фискальной памяти
        /// </summary>
        /// <param name="packID">Порядковый номер пакета</param>
        /// <returns>Текст xml пакета</returns>
        public string GetPacketXml(int packID)
        {
            //Ожидает освобождения доступа к ресурсу
            lock (objectLock)
            {
                // Collects the payload of every chunk read successfully, so the XML is put back
                // together from consecutive pieces in request order.
                var response = new List<byte>();
                // At most ten chunk requests are made, so the text is assembled from no more than
                // ten replies.
                for (var i = 0; i < 10; i++)
                {
                    // Any exception from sending or reading ends the loop, and the method
                    // continues with whatever was gathered so far.
                    try
                    {
                        // j holds the loop index and is sent as the chunk number, starting at 0.
                        var j = i;
                        // Two zero bytes take the place other 0x35 commands use for the password,
                        // and length 9 counts the sub-command byte plus a 4-byte packet id plus a
                        // 4-byte chunk index.
                        var paramLen = BitConverter.GetBytes((ushort)0);
                        var cmdLen = BitConverter.GetBytes((ushort)9);
                        var data = new List<byte>();
                        data.AddRange(paramLen);
                        data.AddRange(cmdLen);
                        data.Add(0x1f);
                        // BitConverter writes in the machine's byte order, which is little-endian
                        // on common platforms.
                        data.AddRange(BitConverter.GetBytes(packID));
                        data.AddRange(BitConverter.GetBytes(j));
                        var packet = new Packet
                        {
                            No = this.OperationNo,
                            Code = 0x35,
                            Parameters = data.ToArray()
                        };
                        SendData(packet, MethodBase.GetCurrentMethod().Name);
                        // The first three bytes of each reply are dropped before the rest is
                        // appended.
                        var responseBytes = ReceiveModemData().Data.Skip(3).ToArray();//пропускаем 3 байта
                        response.AddRange(responseBytes);
                    }
                    catch
                    {
                        break;
                    }
                }

                // Zero bytes are removed and the rest is decoded with Encoding.Default. The greedy
                // [\d\D]* returns text from the first opening Envelope tag to the last closing
                // one, across line breaks. Without both tags, Value is an empty string.
                return Regex.Match(
                    Encoding.Default.GetString(response.ToArray().Where(s => s != 0).ToArray()),
                    @"(<soapenv:Envelope[\d\D]*<\/soapenv:Envelope>)").Value;
            }
        }

        /// <summary>
        /// Получить количество пакетов за указанную смену
        /// </summary>
        /// <param name="Zreport">Номер отчета о закрытии смены</param>
        /// <returns>Количество полученных пакетов</returns>
        public int GetCollPacksZ(int Zreport)
        {
            //Ожидает освобождения доступа к ресурсу
            lock (objectLock)
            {
                // Stays -1 when the exchange throws or the reply has one byte or fewer.
                var packessize = -1;
                var parameters = new List<byte>();
                // Two zero bytes, then length 3, counting sub-command 0x2D and the two-byte shift
                // number.
                parameters.AddRange(new byte[] { 0x00, 0x00 });
                parameters.AddRange(new byte[] { 0x03, 0x00 });
                parameters.Add(0x2D);
                // The shift number is cut to 16 bits, so 70000 would be sent as 4464.
                parameters.AddRange(BitConverter.GetBytes((short)Zreport));
                try
                {
                    var packetToSend = new Packet
                    {
                        No = this.OperationNo,
                        Code = 0x35,
                        Parameters = parameters.ToArray()
                    };
                    // Passing true skips the 300 ms pause in SendData.
                    SendData(packetToSend, MethodBase.GetCurrentMethod().Name, true);
                    var receivedPacket = BuildFromReceived();
                    if (receivedPacket.Data.Length > 1)
                    {
                        // A 10-byte copy lets a short reply read as zeros at bytes 3..6. A reply
                        // longer than 10 bytes makes CopyTo throw, and the empty catch then
                        // returns -1.
                        var packball = new byte[10];
                        receivedPacket.Data.CopyTo(packball, 0);
                        // Bytes 3..6 form a 32-bit count after the same three leading bytes other
                        // replies skip, e.g. 05 00 00 00 gives 5.
                        packessize = BitConverter.ToInt32(new byte[] { packball[3], packball[4], packball[5], packball[6] }, 0);

                    }

                }
                catch (Exception) { }

                return packessize;
            }
        }

        /// <summary>
        /// Записывает данные в порт дисплея покупателя
        /// </summary>
        /// <param name="data">Массив байт для записи</param>
        public void WriteDataToSerialPort(byte[] data)
        {
            //Ожидает освобождения доступа к ресурсу
            lock (objectLock)
            {
                // The 16-bit length prefix caps the data at 65535 bytes; longer input is rejected
                // before anything is sent.
                if (data.Length > UInt16.MaxValue)
                    throw new ArgumentException(Resources.MaxComDataLength + $" { UInt16.MaxValue }");
                // The parameters are the two-byte length followed by the raw data, under command
                // 0x3C.
                var dataLength = BitConverter.GetBytes((UInt16)(data.Length));
                var parameters = new List<byte>();
                parameters.AddRange(dataLength);
                parameters.AddRange(data);

                var requestData = new Packet
                {
                    No = this.OperationNo,
                    Code = 0x3C,
                    Parameters = parameters.ToArray()
                };
                SendData(requestData, MethodBase.GetCurrentMethod().Name);
                // The reply is read to finish the exchange; its content is not used.
                BuildFromReceived();
            }
        }

        /// <summary>
        /// Меняет протокол обмена с дисплеем покупателя
        /// </summary>
        /// <param name="protocol">Выбранный протокол</param>
        public void ChangeCustomerDisplayProtocol(CustomerDisplayProtocol protocol)
        {
            //Ожидает освобождения доступа к ресурсу
            lock (objectLock)
            {
                byte protocolByte;
                // The enum is turned into the single byte the command carries: DSP 0, Epson 1,
                // DPD201 2.
                switch (protocol)
                {
                    case CustomerDisplayProtocol.DSP:
                        protocolByte = 0x00; // 0
                        break;
                    case CustomerDisplayProtocol.Epson:
                        protocolByte = 0x01; // 1
                        break;
                    case CustomerDisplayProtocol.DPD201:
                        protocolByte = 0x02; // 2
                        break;
                    default:
                        // Any other value throws before a packet is built or sent.
                        throw new ArgumentException(Resources.UnknownProtocol);
                }
                var requestData = new Packet
                {
                    No = this.OperationNo,
                    Code = 0x36,
                    Parameters = new byte[] { protocolByte }
                };
                SendData(requestData, MethodBase.GetCurrentMethod().Name);
                // The reply is read only to complete the exchange.
                BuildFromReceived();
            }
        }

        /// <summary>
        /// Читает состояние бумаги
        /// </summary>
        /// <returns>Состояние бумаги</returns>
        public (string error, PaperStatus status) ReadPaperStatus()
        {
            // This method takes objectLock, so it does not interleave with other locked commands
            // on the same port.
            lock (objectLock)
            {
            // When no checked bit is set and the first byte isn't 0x12, the result stays an empty
            // error with PaperStatus.None.
            var error = string.Empty;
            var requestData = new Packet
            {
                No = this.OperationNo,
                Code = 0x30,
                Parameters = new byte[] { }
            };
            var status = PaperStatus.None;
            try
            {
                // No pause after sending, so the status read follows at once.
                SendData(requestData, MethodBase.GetCurrentMethod().Name, true);
                Packet responcedPacked = new Packet();
                try
                {
                    responcedPacked = BuildFromReceived();
                }

                catch (Domain.PrinterException ex)
                {
                    if (ex.PrinterErrors == PrinterErrors.PrinterNotReady)
                    {
                        responcedPacked = tempPackageToRecived;
                    }
                    else
                    {
                        throw;
                    }
                }
                // A first byte of 0x12 is handled on its own, and the bit checks are skipped.
                if (responcedPacked.Data[0] == 0x12)
                {
                    error = Resources.PaperDoesNotEndYet;
                    status = PaperStatus.PaperDoesNotEndYet;
                }
                else
                {
                    // BitArray numbers bits from the lowest bit of Data[0], so bit 10 is bit 2 of
                    // Data[1]. The checks run in order and the last set bit wins, e.g. bits 3 and
                    // 6 together give PaperEnded. A one-byte reply makes ar[10] throw into the
                    // catch below.
                    var ar = new BitArray(responcedPacked.Data);
                    if (ar[0])
                    {
                        status = PaperStatus.ErrorConnectToPrinter;
                        error = Resources.ErrorConnectToPrinter;
                    }
                    if (ar[3])
                    {
                        status = PaperStatus.PaperEnds;
                        error = Resources.PaperEnds;
                    }
                    if (ar[6])
                    {
                        status = PaperStatus.PaperEnded;
                        error = Resources.PaperEnded;
                    }
                    if (ar[10])
                    {
                        status = PaperStatus.CoverOpened;
                        error = Resources.CoverOpened;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a rethrown printer error or an empty reply, is reported
                // as ErrorConnectToPrinter with the full exception text.
                status = PaperStatus.ErrorConnectToPrinter;
                error = ex.ToString();
            }

            return (error, status);
            }
        }

        #region Modem commands

        /// <summary>
        /// Запрашивает чтение настроек подключения модема
        /// </summary>
        /// <param name="programmingPassword">Пароль на программирование</param>
        /// <returns>Ответ</returns>
        public ModemConfigLan GetModemConfig(ushort programmingPassword)
        {
            //Ожидает освобождения доступа к ресурсу
            lock (objectLock)
            {
                // The header is a two-byte password, length 1, then sub-command 0x0F.
                var passData = BitConverter.GetBytes(programmingPassword);
                var cmdLen = BitConverter.GetBytes((UInt16)0x01);
                var dat = new List<byte>();
                dat.AddRange(passData);
                dat.AddRange(cmdLen);
                dat.Add(0x0F);
                var packet = new Packet
                {
                    No = this.OperationNo,
                    Code = 0x35,
                    Parameters = dat.ToArray()
                };
                SendData(packet, MethodBase.GetCurrentMethod().Name);
                var dataReceived = ReceiveModemData().Data.Skip(3).ToArray(); //пропускаем 3 байта
                var response = new ModemConfigLan();

                // Addresses are four bytes in reverse order, so bytes 0A 00 A8 C0 become
                // 192.168.0.10. IP is at offset 0, gateway at 4, mask at 8, server IP at 20 and
                // MAC at 26. Short replies give shorter strings rather than exceptions, because
                // Skip and Take do not throw.
                var ipBytes = dataReceived.Skip(0).Take(4).ToArray().Reverse();
                response.IP = String.Join(".", ipBytes.Select(s => s.ToString()));    //IP
                var gwBytes = dataReceived.Skip(4).Take(4).ToArray().Reverse();
                response.Gateway = String.Join(".", gwBytes.Select(s => s.ToString()));   //Шлюз
                var snBytes = dataReceived.Skip(8).Take(4).ToArray().Reverse();
                response.SubnetMask = String.Join(".", snBytes.Select(s => s.ToString()));    //Маска подсети

                var svIpBytes = dataReceived.Skip(20).Take(4).ToArray().Reverse();
                response.ServerIP = String.Join(".", svIpBytes.Select(s => s.ToString()));  //IP сервера
                // Only three bytes at offset 26 are read, reversed, and formatted with
                // ByteArrayToString.
                var macBytes = dataReceived.Skip(26).Take(3).ToArray().Reverse().ToArray();
                response.MACAddress = ByteArrayToString(macBytes); //MAC-адрес
                return response;
            }
        }
        /// <summary>
        /// Запись настроек подключения модема
        /// </summary>
        /// <param name="programmingPassword">Пароль на программирование</param>
        /// <param name="cfg">Запрос на запись</param>
        /// <returns>Ответ</returns>
        public void WriteModemConfig(ushort programmingPassword, ModemConfigLan cfg)
        {
            //Ожидает освобождения доступа к ресурсу
            lock (objectLock)
            {
                // lock is reentrant for the same thread, so ReadStatus can take objectLock again
                // here without blocking.
                this.ReadStatus(); //чтобы проверить связь

                // The block is 512 bytes, and every byte not filled below is sent as zero.
                var dataToWrite = new byte[512];
                for (int i = 0; i < 512; i++) dataToWrite[i] = 00;

                var addrBytes = new byte[4];
                // Each address must split into at least four parts, each 0..255, or Convert.ToByte
                // or the index throws before anything is sent. A null field throws
                // NullReferenceException.
                var ipparts = cfg.IP.Split('.');
                addrBytes[0] = Convert.ToByte(ipparts[0]);
                addrBytes[1] = Convert.ToByte(ipparts[1]);
                addrBytes[2] = Convert.ToByte(ipparts[2]);
                addrBytes[3] = Convert.ToByte(ipparts[3]);
                addrBytes.Reverse().ToArray().CopyTo(dataToWrite, 0);                               //IP

                var gwparts = cfg.Gateway.Split('.');
                addrBytes[0] = Convert.ToByte(gwparts[0]);
                addrBytes[1] = Convert.ToByte(gwparts[1]);
                addrBytes[2] = Convert.ToByte(gwparts[2]);
                addrBytes[3] = Convert.ToByte(gwparts[3]);
                addrBytes.Reverse().ToArray().CopyTo(dataToWrite, 4);                               //Шлюз

                var snparts = cfg.SubnetMask.Split('.');
                addrBytes[0] = Convert.ToByte(snparts[0]);
                addrBytes[1] = Convert.ToByte(snparts[1]);
                addrBytes[2] = Convert.ToByte(snparts[2]);
                addrBytes[3] = Convert.ToByte(snparts[3]);
                addrBytes.Reverse().ToArray().CopyTo(dataToWrite, 8);                               //Маска подсети

                var svipparts = cfg.ServerIP.Split('.');
                addrBytes[0] = Convert.ToByte(svipparts[0]);
                addrBytes[1] = Convert.ToByte(svipparts[1]);
                addrBytes[2] = Convert.ToByte(svipparts[2]);
                addrBytes[3] = Convert.ToByte(svipparts[3]);
                addrBytes.Reverse().ToArray().CopyTo(dataToWrite, 20);                              //IP сервера

                // Only the first three hyphen-separated hex groups are used, e.g. 1A-2B-3C is
                // stored as 3C 2B 1A at offset 26.
                addrBytes = new byte[3];
                addrBytes[0] = Convert.ToByte(cfg.MACAddress.Split('-')[0], 16);
                addrBytes[1] = Convert.ToByte(cfg.MACAddress.Split('-')[1], 16);
                addrBytes[2] = Convert.ToByte(cfg.MACAddress.Split('-')[2], 16);
                addrBytes.Reverse().ToArray().CopyTo(dataToWrite, 26);                              //MAC-адрес

                var passData = BitConverter.GetBytes(programmingPassword);
                // Length 513 covers sub-command 0x10 plus the 512-byte block.
                var cmdLen = BitConverter.GetBytes((UInt16)513);
                var dat = new List<byte>();
                dat.AddRange(passData);
                dat.AddRange(cmdLen);
                dat.Add(0x10);
                dat.AddRange(dataToWrite);
                var packet = new Packet
                {
                    No = this.OperationNo,
                    Code = 0x35,
                    Parameters = dat.ToArray()
                };
                SendData(packet, MethodBase.GetCurrentMethod().Name);
                // The reply is read to finish the exchange, and its payload is not used.
                var dataReceived = ReceiveModemData().Data.Skip(3).ToArray(); //пропускаем 3 байта
                return;
            }
        }

        /// <summary>
        /// Запрос состояния модема
        /// </summary>
        /// <param name="programmingPassword">Пароль на программирование</param>
        /// <returns>Код результата операции</returns>
        public string ReadModemStatusText(ushort programmingPassword)
        {
            //Ожидает освобождения доступа к ресурсу
            lock (objectLock)
            {
                // Same header layout as the other modem commands, with sub-command 0x05.
                var passData = BitConverter.GetBytes(programmingPassword);
                var cmdLen = BitConverter.GetBytes((UInt16)0x01);
                var dat = new List<byte>();
                dat.AddRange(passData);
                dat.AddRange(cmdLen);
                dat.Add(0x05);
                var packet = new Packet
                {
                    No = this.OperationNo,
                    Code = 0x35,
                    Parameters = dat.ToArray()
                };
                SendData(packet, MethodBase.GetCurrentMethod().Name);
                var response = ReceiveModemData();

                // At least four bytes are needed: three skipped plus at least one byte of status
                // text.
                if (response.Data.Length < 4)
                    throw new ArgumentException($"{ Resources.BadResponceFromPrinter} { response.Data.Length }");
                var responseStatus = response.Data.Skip(3).ToArray(); //пропускаем 3 байта
                // The remaining bytes are decoded with _encoding, the instance's own encoding
                // rather than Encoding.Default.
                return _encoding.GetString(responseStatus);
            }
        }

        /// <summary>
        /// Чтение номера текущей задачи
        /// </summary>
        /// <param name="programmingPassword">Пароль на программирование</param>
        /// <returns>Код результата операции</returns>
        public string ReadCurrentModemTask(ushort programmingPassword)
        {
            //Ожидает освобождения доступа к ресурсу
            lock (objectLock)
            {
                var passData = BitConverter.GetBytes(programmingPassword);
                var cmdLen = BitConverter.GetBytes((UInt16)0x01);
                var dat = new List<byte>();
                dat.AddRange(passData);
                dat.AddRange(cmdLen);
                // Sub-command 0x0A, with the usual password and length 1.
                dat.Add(0x0A);
                var packet = new Packet
                {
                    No = this.OperationNo,
                    Code = 0x35,
                    Parameters = dat.ToArray()
                };
                SendData(packet, MethodBase.GetCurrentMethod().Name);
                var response = ReceiveModemData();

                if (response.Data.Length < 4)
                    throw new ArgumentException($"{ Resources.BadResponceFromPrinter } { response.Data.Length }");
                // Only the single byte at index 3 is used; GetModemTaskMessage turns it into text.
                var rb = response.Data[3]; //пропускаем 3 байта
                return GetModemTaskMessage(rb);
            }
        }
        #endregion Modem commands
        #region Memory search
        /// <summary>
        /// Verify packet in fiscal memory
        /// </summary>
        /// <param name="programmingPassword"></param>
        /// <param name="packetNo"></param>
        public void VerifyPacketInFiscalMemory(ushort programmingPassword, uint packetNo)
        {
            //Ожидает освобождения доступа к ресурсу
            lock (objectLock)
            {
                var passData = BitConverter.GetBytes(programmingPassword);
                // Length 5 covers sub-command 0x08 plus the four-byte packet number.
                var cmdLen = BitConverter.GetBytes((UInt16)5);
                var dataBytes = BitConverter.GetBytes(packetNo);
                var dat = new List<byte>();
                dat.AddRange(passData);
                dat.AddRange(cmdLen);
                dat.Add(0x08);
                dat.AddRange(dataBytes);
                var packet = new Packet
                {
                    No = this.OperationNo,
                    Code = 0x35,
                    Parameters = dat.ToArray()
                };
                SendData(packet, MethodBase.GetCurrentMethod().Name);
                // Nothing is returned; the reply is only read.
                BuildFromReceived();
            }

        }

        /// <summary>
        /// Search packet in fiscal memory
        /// </summary>
        /// <param name="programmingPassword"></param>
        /// <param name="zReportNo"></param>
        /// <param name="packetType"></param>
        /// <param name="receiptNo"></param>
        /// <returns></returns>
        public uint SearchPacketNoInFiscalMemory(ushort programmingPassword, ushort zReportNo, FiscalMemoryPacketType packetType, ushort receiptNo)
        {
            //Ожидает освобождения доступа к ресурсу
            lock (objectLock)
            {
                var passData = BitConverter.GetBytes(programmingPassword);
                // Length 6 covers sub-command 0x09, a two-byte Z report number, one type byte and
                // a two-byte receipt number.
                var cmdLen = BitConverter.GetBytes((UInt16)6);
                var zReportBytes = BitConverter.GetBytes(zReportNo);
                var receiptNoBytes = BitConverter.GetBytes(receiptNo);
                byte packetTypeByte;
                // The enum is mapped to a type byte 0..3; any other value throws before sending.
                switch (packetType)
                {
                    case FiscalMemoryPacketType.ZReport:
                        packetTypeByte = 0x00;
                        break;
                    case FiscalMemoryPacketType.SaleReceipt:
                        packetTypeByte = 0x01;
                        break;
                    case FiscalMemoryPacketType.ReturnReceipt:
                        packetTypeByte = 0x02;
                        break;
                    case FiscalMemoryPacketType.ServiceReceipt:
                        packetTypeByte = 0x03;
                        break;
                    default:
                        throw new ArgumentException(Resources.UnknownPackage);
                }
                var dat = new List<byte>();
                dat.AddRange(passData);
                dat.AddRange(cmdLen);
                dat.Add(0x09);
                dat.AddRange(zReportBytes);
                dat.Add(packetTypeByte);
                dat.AddRange(receiptNoBytes);
                var packet = new Packet
                {
                    No = this.OperationNo,
                    Code = 0x35,
                    Parameters = dat.ToArray()
                };
                SendData(packet, MethodBase.GetCurrentMethod().Name);
                var response = ReceiveModemData();

                // At least seven bytes are needed: three skipped plus four for the packet number.
                if (response.Data.Length < 7)
                    throw new ArgumentException($"{ Resources.BadResponceFromPrinter} { response.Data.Length }");
                // Bytes 3..6 are read as an unsigned 32-bit packet number.
                return BitConverter.ToUInt32(response.Data.Skip(3).ToArray(), 0);

            }
        }

        #endregion //Memory search
        #region private

        /// <summary>
        /// Записывает пароль
        /// </summary>
        /// <param name="passwordNo">Номер пароля</param>
        /// <param name="oldPassword">Старый пароль</param>
        /// <param name="newPassword">Новый пароль</param>
        private void WritePassword(byte passwordNo, UInt16 oldPassword, UInt16 newPassword)
        {
            lock (objectLock)
            {
                // Unlike the 0x35 commands, code 0x05 carries old password, password index, then
                // new password, with no length field.
                var oldPasswordBytes = BitConverter.GetBytes(oldPassword);
                var newPasswordBytes = BitConverter.GetBytes(newPassword);

                var parameter = new List<byte>();
                parameter.AddRange(oldPasswordBytes);
                parameter.Add(passwordNo);
                parameter.AddRange(newPasswordBytes);

                var requestData = new Packet
                {
                    No = this.OperationNo,
                    Code = 0x05,
                    Parameters = parameter.ToArray()
                };
                // hideData is true so the log shows *** instead of the password bytes, while the
                // usual pause is kept.
                SendData(requestData, MethodBase.GetCurrentMethod().Name, false, true);
                BuildFromReceived();
            }
        }

        /// <summary>
        /// Конвертирует массив байт в массив дробных чисел
        /// </summary>
        /// <param name="input">Массив байт</param>
        /// <returns>Массив дробных чисел</returns>
        private decimal[] ConvertByteArrayToDecimalArray(byte[] input)
        {
            var res = new List<decimal>();
            // Reads four bytes at a time as a signed integer in hundredths, e.g. 39 30 00 00 gives
            // 12345, which becomes 123.45. A length not divisible by 4 makes the final ToInt32
            // throw.
            for (var i = 0; i < input.Length; i += 4)
            {
                var dec = (decimal)BitConverter.ToInt32(input, i);
                var convertedDec = Decimal.Divide(dec, 100);
                res.Add(convertedDec);
            }

            return res.ToArray();
        }

        /// <summary>
        /// Конвертирует номер строки с соответствии с протколом ФПТ
        /// </summary>
        /// <param name="lineNo">Номер строки</param>
        /// <returns>Номер линии в соответствии с протоколом ФПТ</returns>
        private byte ConvertAdvertisingLineNo(Int32 lineNo)
        {
            // Positions 1..9 map to protocol line numbers; any other value gives 0x00, the same as
            // position 3.
            switch (lineNo)
            {
                case 1:
                    return 0x06;//6
                case 2:
                    return 0x07;//7
                case 3:
                    return 0x00;//0
                case 4:
                    return 0x02;//2
                case 5:
                    return 0x03;//3
                case 6:
                    return 0x01;//1
                case 7:
                    return 0x04;//4
                case 8:
                    return 0x05;//5
                case 9:
                    return 0x08;//8
                default:
                    return 0x00;
            }
        }

        /// <summary>
        /// Конвертирует дату в массив байт по приведенному формату (0xDD-0xMM-0xYY)
        /// </summary>
        /// <returns>Массив байт</returns>
        private byte[] ConvertDateToBytes(DateTime date)
        {
            // The decimal digits are read as hex to give packed BCD, so day 25 becomes 0x25. Year
            // 2024 parses as 0x2024, and the byte cast keeps only 0x24.
            return new[] {
                (byte)Int32.Parse(date.Day.ToString(CultureInfo.InvariantCulture), NumberStyles.HexNumber),
                (byte)Int32.Parse(date.Month.ToString(CultureInfo.InvariantCulture), NumberStyles.HexNumber),
                (byte)Int32.Parse(date.Year.ToString(CultureInfo.InvariantCulture), NumberStyles.HexNumber),
            };
        }

        /// <summary>
        /// Конвертируем полученный массив байт в объект даты
        /// </summary>
        /// <param name="bytes">Массив байт</param>
        /// <returns>Дата</returns>
        private DateTime ConvertBytesToDate(byte[] bytes)
        {
            // Reverses the BCD packing: 0x25 becomes "25" and then 25, and the year is 2000 plus
            // two digits. A byte with an A..F nibble makes Int32.Parse throw FormatException,
            // which is not caught.
            var day = Int32.Parse(bytes[0].ToString("X2"));
            var month = Int32.Parse(bytes[1].ToString("X2"));
            var year = 2000 + Int32.Parse(bytes[2].ToString("X2"));

            // A date that cannot exist, such as 31 February, gives DateTime.MinValue instead of an
            // exception.
            try
            {
                return new DateTime(year, month, day);
            }
            catch (ArgumentOutOfRangeException)
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Конвертируем полученный массив байт в объект времени
        /// </summary>
        /// <param name="bytes">Массив байт</param>
        /// <returns>Время</returns>
        private TimeSpan ConvertBytesToTime(byte[] bytes)
        {
            // Same BCD decoding; seconds are read only when exactly three bytes are given,
            // otherwise they are 0.
            var hours = Int32.Parse(bytes[0].ToString("X2"));
            var minutes = Int32.Parse(bytes[1].ToString("X2"));
            var seconds = bytes.Length == 3 ? Int32.Parse(bytes[2].ToString("X2")) : 0;

            return new TimeSpan(hours, minutes, seconds);
        }

        /// <summary>
        /// Конвертирует логотип в формат RENLAREX100F
        /// </summary>
        /// <param name="bmpBytes">Массив байт логотипа</param>
        /// <param name="logoWidth">Ширина логотипа</param>
        /// <param name="invertLogo">Инвертировать ли цвет</param>
        /// <returns>Массив байт в формате RENLAREX100F</returns>
        private byte[] ConvertLogoFromBmpToRENLAREX100F(byte[] bmpBytes, int logoWidth, bool invertLogo)
        {
            // The BMP header stores the offset of the pixel data at byte 0x0A.
            var offset = BitConverter.ToInt32(bmpBytes, 0xA);
            var pixelDefinitionBytes = bmpBytes.Skip(offset).ToArray();

            // At one bit per pixel a row takes width/8 bytes, padded to a multiple of 4 in the
            // file. A width of 200 gives 25 bytes padded to 28, and pixels past a multiple of 8
            // are dropped.
            var onePictureLineWidth = logoWidth / 8;
            var onePictureLineRealWidth = onePictureLineWidth % 4 == 0 ? onePictureLineWidth : onePictureLineWidth + (4 - onePictureLineWidth % 4);

            //разбиваем изображение на строки
            var lines = new List<byte[]>();
            // Steps by the padded width but keeps only the unpadded bytes. If the pixel data
            // doesn't end on a whole row, the last copy reads past the end and throws.
            for (var i = 0; i < pixelDefinitionBytes.Length;)
            {
                var line = new byte[onePictureLineWidth];
                for (var j = 0; j < onePictureLineWidth; j++)
                {
                    line[j] = pixelDefinitionBytes[i + j];
                }
                lines.Add(line);
                i += onePictureLineRealWidth;
            }

            // BMP rows are stored bottom-up, so adding them in reverse gives top-to-bottom order.
            var logoWay = new List<Byte>();
            //собираем строки в обратном порядке
            for (var i = lines.Count - 1; i >= 0; i--)
            {
                for (var j = 0; j < onePictureLineWidth; j++)
                {
                    logoWay.Add(lines[i][j]);
                }
            }

            // The bits are flipped when invertLogo is false and left as in the bitmap when it is
            // true.
            if (invertLogo == false)
                for (var i = 0; i < logoWay.Count; i++)
                    logoWay[i] = (Byte)~logoWay[i]; //сделать инверсию цвета

            return logoWay.ToArray();
        }

        /// <summary>
        /// Разбивает логотип на части по 64 символа
        /// </summary>
        /// <param name="logoBytes">Логотип</param>
        /// <returns>Список массивов байт размером по 64 символа</returns>
        private List<byte[]> SplitLogoToPackets64(byte[] logoBytes)
        {
            var packetsLogo = new List<byte[]>();

            // Splits into 64-byte pieces with a shorter last one, e.g. 150 bytes become 64, 64 and
            // 22. Empty input gives an empty list.
            for (var i = 0; i < logoBytes.Length; i += 64) //string.length / 2 - по 64 символа
            {
                byte[] item;
                if (logoBytes.Length - i > 64)
                    item = logoBytes.Skip(i).Take(64).ToArray();
                else
                    item = logoBytes.Skip(i).Take(logoBytes.Length - i).ToArray();
                packetsLogo.Add(item);
            }

            return packetsLogo;
        }

        /// <summary>
        /// Отправляет данные на ФПТ
        /// </summary>
        /// <param name="packet">Запрос на фп</param>
        /// <param name="method">Текущий метод</param>
        /// <param name="notUserSleep">Простое не выполнять Thread.Sleep</param>
        /// <param name="hideData">Не записывать содержимое пакета в лог</param>
        private void SendData(Packet packet, string method, bool notUserSleep = false, bool hideData = false)
        {
            // Keeps the last request in tempPackageToSend for code that needs it after this call.
            tempPackageToSend = packet;
            // Both buffers are cleared so bytes from an earlier exchange aren't read as this reply
            // or sent ahead of it.
            _serialPort.DiscardOutBuffer();
            _serialPort.DiscardInBuffer();
            // The checksum is taken from the packet before PrepareBytesForSending changes the
            // bytes, and goes after the parameters.
            byte crc = CalculateRequestChecksum(packet);

            var baList = new List<byte>();
            baList.Add(packet.No);
            baList.Add(packet.Code);
            baList.AddRange(packet.Parameters);
            baList.Add(crc);
            baList = PrepareBytesForSending(baList);

            // The frame opens with DLE STX and closes with DLE ETX around the prepared bytes.
            List<byte> BytesToSend = new List<byte>() { Constants.DLE, Constants.STX };
            BytesToSend.AddRange(baList);
            BytesToSend.Add(Constants.DLE);
            BytesToSend.Add(Constants.ETX);
            var fullDataToSend = BytesToSend.ToArray();
            // bufferSendBytes keeps a copy of the full frame, which is what gets logged.
            bufferSendBytes.Clear();
            bufferSendBytes.AddRange(fullDataToSend);
            _serialPort.BaseStream.Write(fullDataToSend, 0, fullDataToSend.Length);
            // Callers that read the reply right away pass true to skip the 300 ms wait; the log
            // entry is written after any wait.
            if (!notUserSleep)
            {
                Thread.Sleep(300);
            }
            WriteToLog(DirectionOperation.Sending, hideData ? "***" : ByteArrayToString(bufferSendBytes.ToArray()), method);
        }

        /// <summary>
        /// Отправляет только массив байт без добавлений и кодировки
        /// </summary>
        /// <param name="logo"></param>
        private void SendLogoData(byte[] logo)
        {
            // Sends the logo bytes plus their checksum with no framing, packet number or log
            // entry, and takes no lock itself.
            byte crc = CalculateLogoChecksum(logo);
            var packageToRT = new List<byte>();
            packageToRT.AddRange(logo);
            packageToRT.Add(crc);
            var Data = packageToRT.ToArray();

            _serialPort.BaseStream.Write(Data, 0, Data.Length);
        }

        /// <summary>
        /// Отправляет данные без задержки после отправки
        /// </summary>
        public void SendRS(UInt16 DataLength, byte[] data)
        {
            //Ожидает освобождения доступа к ресурсу
            lock (objectLock)
            {
                // The length prefix is the caller's DataLength rather than data.Length, so the two
                // are not checked against each other.
                var dataLength = BitConverter.GetBytes(DataLength);
                var parameters = new List<byte>();
                parameters.AddRange(dataLength);
                parameters.AddRange(data);

                var requestData = new Packet
                {
                    No = this.OperationNo,
                    Code = 0x3C,
                    Parameters = parameters.ToArray()
                };
                // Same command as WriteDataToSerialPort, but without the 65535-byte check and with
                // no pause before reading the reply.
                SendData(requestData, MethodBase.GetCurrentMethod().Name, true);
                BuildFromReceived();
            }
        }

        #endregion private
        #endregion Public
    }


}
