/*
 * Reads framed responses from the fiscal printer over the serial port, undoes DLE byte-stuffing,
 * checks a one-byte checksum and turns nonzero status or result codes into PrinterException
 * carrying resource messages and PrinterErrors flags. Most receivers follow one path: wait for an
 * acknowledgement byte, skip a run of 0x16 bytes, read the length, No, Code, Status, Result and
 * Reserved header, then a data part whose shape differs per receiver, then the checksum and two
 * trailing bytes. BuildFromReceived works differently: it polls the port into a buffer until a
 * frame tail is seen, resends tempPackageToSend on NAK, and cuts fields out of that buffer by
 * position. All receivers share the checksum, DLE and error-message helpers below it.
 */
using Microsoft.Extensions.Logging;
using Properties = RENLAREX.FiscalPrinter.Standart.Properties;
using ZenmeTia.Domain;
using ZenmeTia.Enums;
using ZenmeTia.Helpers;
using ZenmeTia.Interfaces;
using ZenmeTia.Packets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Timers;
using MSLogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace ZenmeTia
{
    /// <summary>
    /// РРЅС‚РµСЂС„РµР№СЃ РґР»СЏ РЅР°Р»РѕРіРѕРІС‹С… Р°РїРїР°СЂР°С‚РѕРІ РЅРѕРІРѕРіРѕ РїРѕРєРѕР»РµРЅРёСЏ 
    /// </summary>
    public partial class FiscalPrinter : IFiscalPrinter_v1
    {
        /// <summary>
        /// Основной метод для получения и обработки пакета
        /// </summary>
        /// <param name="dataLength">Длина в байтах</param>
        /// <param name="ignoreStatusByte">игнорировать статусный байт</param>
        /// <returns>Полученный полный пакет данных</returns>
        private Packet ReceiveData(int dataLength, bool ignoreStatusByte = false)
        {
            // A fixed 300 ms pause comes before the first read; every read below is a blocking
            // single-byte read through ReadByte.
            System.Threading.Thread.Sleep(300);

            // The first byte is expected to be an acknowledgement (0x06); 0x15 fails at once with
            // a plain Exception, not a PrinterException.
            var code = ReadByte();

            if (code == 0x15)
            {
                throw new Exception("NAK");
            }

            // Any other byte is treated as noise: up to three more bytes are read 30 ms apart, so
            // at most four bytes are examined before giving up, and a NAK among them still throws.
            if (code != 0x06)
            {
                bool flagResponse06 = false;
                for (int i = 0; i < 3; i++)
                {
                    System.Threading.Thread.Sleep(30);
                    code = ReadByte();
                    if (code == 0x15)
                    {
                        throw new Exception("NAK");
                    }
                    if (code == 0x06)
                    {
                        flagResponse06 = true;
                        break;
                    }
                }
                if (!flagResponse06)
                {
                    // code here is the last byte read, rendered in decimal after the resource
                    // text.
                    throw new Exception(Properties.Resources.UnknownResponceFromPrinter + " " + code.ToString());
                }
            }

            var result = new Packet();

            // Skips the 0x16 run; the loop also consumes the first byte that is not 0x16, which is
            // never stored, so the next read is the length byte.
            byte preamble = ReadByte();
            while (preamble == 0x16)
            {
                preamble = ReadByte();
            }

            // Read only to advance the stream; the size of the data part comes from the dataLength
            // argument.
            var length = ReadByte();//РґР»РёРЅР° РїР°РєРµС‚Р°

            // Header fields go through ReadByteAndSkipDle, so a doubled 0x10 on the wire yields a
            // single 0x10 value.
            result.No = ReadByteAndSkipDle();
            result.Code = ReadByteAndSkipDle();
            result.Status = ReadByteAndSkipDle();
            result.Result = ReadByteAndSkipDle();

            var reservedByte = ReadByteAndSkipDle();
            result.Reserved = new ReservedByte(reservedByte);
            // Zero-filled placeholder; zeros add nothing to the byte sum, so a response that
            // carries no data part still verifies against the computed checksum.
            result.Data = new byte[dataLength];

            // The data part is read when both codes are zero, when both are nonzero but the
            // reserved byte says the command will finish, or when the caller ignores status; in
            // any other case the checksum is expected to follow the header directly.
            if ((result.Status == 0 && result.Result == 0) ||
                    (result.Status != 0 && result.Result != 0 && result.Reserved.WillCommandFinish) ||
                    (ignoreStatusByte))
            {
                // Reads dataLength decoded bytes, each possibly preceded by a 0x10 escape.
                result.Data = ReadBytesAndSkipDle(dataLength);
            }

            // RCS must equal the two's-complement of the byte sum of header and data, as produced
            // by CalculateResponseChecksum.
            var RCS = ReadByteAndSkipDle();

            var calculatedRCS = CalculateResponseChecksum(result);

            if (RCS != calculatedRCS)
            {
                throw new Exception(Properties.Resources.PackageCorrupted);
            }

            // The two trailing bytes are consumed so the port is positioned for the next frame;
            // their values are not compared.
            byte postamble = ReadByte();
            var BCC = ReadByte();

            // Errors are raised only after the whole frame is consumed; ErrorCode carries Result
            // even when only Status is nonzero.
            if ((result.Status != 0 || result.Result != 0) && !ignoreStatusByte)
            {
                List<PrinterErrors> printerErrorsList = new List<PrinterErrors>();

                // The message builders fill printerErrorsList, so PrinterErrors gets the first
                // flag found and ListPrinterErrors all of them.
                throw new PrinterException(GetErrorMessageFromStatusAndResult(result.Status, result.Result, ref printerErrorsList), null, null)
                {
                    ErrorCode = result.Result,
                    PrinterErrors = printerErrorsList.FirstOrDefault(),
                    ListPrinterErrors = printerErrorsList,
                };
            }


            return result;
        }

        /// <summary>
        ///  РћСЃРЅРѕРІРЅРѕР№ РјРµС‚РѕРґ РґР»СЏ РїРѕР»СѓС‡РµРЅРёСЏ Рё РѕР±СЂР°Р±РѕС‚РєРё РїР°РєРµС‚Р° Р±РµР· РѕР±СЂР°Р±РѕС‚РєРё РѕС€РёР±РєРё
        /// </summary>
        /// <param name="dataLength">Р”Р»РёРЅР° РІ Р±Р°Р№С‚Р°С…</param>
        /// <returns>РџРѕР»СѓС‡РµРЅРЅС‹Р№ РїРѕР»РЅС‹Р№ РїР°РєРµС‚ РґР°РЅРЅС‹С…</returns>
        private Packet ReceiveDataWithoutErrorChecking(int dataLength)
        {
            // Same 300 ms pause and acknowledgement retry as ReceiveData.
            System.Threading.Thread.Sleep(300);

            var code = ReadByte();

            if (code == 0x15)
            {
                throw new Exception("NAK");
            }

            if (code != 0x06)
            {
                bool flagResponse06 = false;
                for (int i = 0; i < 3; i++)
                {
                    System.Threading.Thread.Sleep(30);
                    code = ReadByte();
                    if (code == 0x15)
                    {
                        throw new Exception("NAK");
                    }
                    if (code == 0x06)
                    {
                        flagResponse06 = true;
                        break;
                    }
                }
                if (!flagResponse06)
                {
                    throw new Exception(Properties.Resources.UnknownResponceFromPrinter + " " + code.ToString());
                }
            }

            var result = new Packet();

            // Same preamble skip: the first byte that is not 0x16 is consumed and dropped.
            byte preamble = ReadByte();
            while (preamble == 0x16)
            {
                preamble = ReadByte();
            }

            // Length byte read only to keep the stream aligned.
            var length = ReadByte();

            result.No = ReadByteAndSkipDle();
            result.Code = ReadByteAndSkipDle();
            result.Status = ReadByteAndSkipDle();
            result.Result = ReadByteAndSkipDle();

            var reservedByte = ReadByteAndSkipDle();
            result.Reserved = new ReservedByte(reservedByte);
            // The data part is read unconditionally for dataLength decoded bytes, and the packet
            // is returned whatever Status and Result hold.
            result.Data = ReadBytesAndSkipDle(dataLength);

            var RCS = ReadByteAndSkipDle();

            var calculatedRCS = CalculateResponseChecksum(result);

            // Trailing bytes consumed so the next read starts at a fresh frame.
            byte postamble = ReadByte();
            var BCC = ReadByte();
            return result;

        }

        /// <summary>
        /// Сборка пакета из принятых по уарту данных.
        /// </summary>
        /// <returns> Собранный пакет уже из полученых данных </returns>
        private Packet BuildFromReceived()
        {
            // send accumulates the raw bytes of one response, starting at the acknowledgement; it
            // is also attached to exceptions so the log shows what arrived.
            List<byte> send = new List<byte>();
            try
            {
                var result = new Packet();

                // Cleared first so a failed build leaves no packet from an earlier call in
                // tempPackageToRecived.
                tempPackageToRecived = null;
                // readCount is the number of idle loop passes allowed after the frame tail is
                // seen; readNakCount caps how many NAKs trigger a resend before the build fails.
                int readCount = 500;
                int readNakCount = 100;
                bool needResend = false;
                bool TimerStarted = false;
                bool flagTime = false;
                // The timer runs for the whole build; the loop also ends once flagTimeoutRC
                // becomes true, which this method only resets and reads.
                timerRecive.Start();
                flagTimeoutRC = false;

                /// <summary> Переприем </summary>
                do
                {
                    // Повторная отправка пакета
                    if (needResend)
                    {
                        // Resends the last outgoing packet, tempPackageToSend, after a NAK that
                        // arrived before any acknowledgement.
                        SendData(tempPackageToSend, MethodBase.GetCurrentMethod().Name, true);
                        needResend = false;
                    }

                    // One-element buffer; each pass of the inner loop handles exactly one byte.
                    byte[] tempbyte = new byte[1];

                    // Читаем пока есть в уарте данные.
                    while (_serialPort.BytesToRead > 0)
                    {

                        // BytesToRead was positive, so this blocking read returns without waiting.
                        tempbyte[0] = ReadByte();

                        // Если приняли 1 бит = 06, прекладываем его в началао.
                        if (tempbyte.Length != 0 && tempbyte[0] == 0x06 && !send.Any())
                        {
                            // The first 0x06 is stored here and, because send is now non-empty,
                            // appended again by the next block, so the buffer starts 06 06; that
                            // duplicate is removed after assembly.
                            send.Add(tempbyte[0]);
                            needResend = false;

                            Buffer.BlockCopy(tempbyte, 1, tempbyte, 0, tempbyte.Length - 1);
                        }

                        //если первый приняли 06 и следующие биты как пример вот: 02 19 00 00 14 00 00 02 00 00 02 00 48 00 02 02 , то собираем их
                        if (send.Any())
                        {
                            // Every byte after the start resets the idle countdown to 500 and
                            // clears TimerStarted, so a tail-like pair inside the data does not
                            // end reception while bytes keep coming.
                            readCount = 500;
                            TimerStarted = false;
                            needResend = false;
                            send.AddRange(tempbyte);
                        }

                        //если пришел 1 бит и весь буффер отправки пуст и буфер приема содержит 15 байт, то это необходимо переотправить.
                        if (tempbyte.Length == 1 && !send.Any() && tempbyte.Contains((byte)0x15))
                        {
                            // A NAK only counts before any acknowledgement; after 100 of them the
                            // build fails.
                            readNakCount--;
                            needResend = true;

                            // Если попытки кончились, отдаем текущую ошибку.
                            if (readNakCount == 0)
                            {
                                // bufferSendBytes and the bytes gathered so far travel with the
                                // exception for logging.
                                throw new PrinterException("NAK", bufferSendBytes, send);
                            }
                        }

                        // Если собрали весь пакет.
                        if (send.Any() &&
                            send.Count() > 5 &&
                            send[send.Count - 2] == 0x10 &&
                            send.Last() == 0x03)
                        {
                            // The frame counts as complete when more than five bytes are held and
                            // the last two are 0x10 0x03; this only arms the countdown and does
                            // not leave the loop.
                            needResend = false;
                            TimerStarted = true;
                        }

                    } //while (_serialPort.BytesToRead > 0)

                    // Если собрали весь пакет.
                    if (TimerStarted)
                    {
                        // Each outer pass without new bytes spends one of the 500 idle passes;
                        // when none remain, flagTime marks a normal finish.
                        readCount--;
                        // Вышли по таймауту, прерываем ожидание.
                        if (readCount == 0)
                        {
                            flagTime = true;
                        }
                    }
                } while (!flagTime && readCount > 0 && !flagTimeoutRC);

                timerRecive.Stop();
                // readCount reaches zero only together with flagTime, so getting here means
                // flagTimeoutRC ended the loop before a complete frame went quiet.
                if (!flagTime)
                {
                    // Logs the partial buffer in text form before failing.
                    LogMethodHook?.Invoke(MSLogLevel.Error, $"Error package build:" + ByteArrayToString(send.ToArray()));
                    throw new PrinterException("Error package build", bufferSendBytes, send);
                }

                // Получение очищенного пакета без DLE
                send = ReplaceBytes(send.ToArray(), new byte[] { 0x10 });

                // ReplaceBytes has just collapsed each 10 10 pair to a single 0x10; next, 0x16
                // bytes that follow the acknowledgement are stripped.
                bool isPreviousByte06 = false; //используется для определения нужно ли удалять DC2 с пакета.

                // Iterates a snapshot so send can be changed inside the loop; each Remove deletes
                // the first 0x16 in send, and scanning stops at the first 0x10. Example: 06 06 16
                // 16 02 ... becomes 06 06 02 ....
                foreach (byte ToCheck in send.ToArray())
                {
                    if (ToCheck == 0x06)
                    {
                        isPreviousByte06 = true;
                    }
                    if (ToCheck == 0x10) //если 16 то точно не было перед ним 06
                    {
                        isPreviousByte06 = false;
                        break;
                    }
                    if (ToCheck == 0x16 && isPreviousByte06)
                    {
                        send.Remove(ToCheck);
                    }
                }

                // Drops the duplicated leading acknowledgement, leaving 06 followed by the byte
                // that ended the 0x16 run.
                if (send[0] == 0x06 && send[1] == 0x06)
                {
                    send.RemoveAt(0);
                }

                LogMethodHook?.Invoke(MSLogLevel.Information, ByteArrayToString(send.ToArray()));

                // Fixed offsets in the cleaned buffer: 0 acknowledgement, 1 the byte after the
                // 0x16 run, 2 length, 3 No, 4 Code, 5 Status, 6 Result, 7 Reserved.
                result.No = send[3];
                result.Code = send[4];
                result.Status = send[5];
                result.Result = send[6];
                result.Reserved = new ReservedByte(send[7]);
                // Data is everything between offset 8 and the last three bytes (checksum, 0x10,
                // 0x03): a 14-byte buffer gives 14 - 11 = 3 data bytes at offsets 8 to 10. A
                // buffer shorter than 11 bytes makes the size negative, which throws and is
                // wrapped below with ErrorCode -1.
                result.Data = new byte[send.Count() - 11];

                Buffer.BlockCopy(send.ToArray(), 8, result.Data, 0, send.Count() - 11);

                // Если модем вернул ошибку.
                if (result.Status == 0x35 && result.Data.Length == 1 && result.Data[0] == 0xFF)
                {
                    // Status 0x35 with a single 0xFF data byte is reported as a modem error, and
                    // this is checked before the general status and result codes.
                    throw new PrinterException(GetErrorMessageFromModem(0xFF), bufferSendBytes, result.Data.ToList())
                    {
                        ErrorCode = 0xFF,
                    };
                }

                // The cleaned frame goes to bufferReciveBytes and the packet to
                // tempPackageToRecived before the error checks, so both are set even when an
                // exception follows.
                bufferReciveBytes.Clear();
                bufferReciveBytes.AddRange(send);

                tempPackageToRecived = result;
                // ErrorCode comes from Result when both codes are set, from Status when only
                // Status is set, and from Result when only Result is set.
                if (result.Result != 0 && result.Status != 0)
                {
                    List<PrinterErrors> printerErrorsList = new List<PrinterErrors>();

                    throw new PrinterException(GetErrorMessageFromStatusAndResult(result.Status, result.Result, ref printerErrorsList), bufferSendBytes, send)
                    {
                        ErrorCode = result.Result,
                        PrinterErrors = printerErrorsList.FirstOrDefault(),
                        ListPrinterErrors = printerErrorsList
                    };
                }
                else if (result.Status != 0)
                {
                    List<PrinterErrors> printerErrorsList = new List<PrinterErrors>();

                    throw new PrinterException(GetErrorMessageFromStatus(result.Status, ref printerErrorsList), bufferSendBytes, send)
                    {
                        ErrorCode = result.Status,
                        ListPrinterErrors = printerErrorsList,
                        PrinterErrors = printerErrorsList.FirstOrDefault()
                    };
                }
                else if (result.Result != 0)
                {
                    List<PrinterErrors> printerErrorsList = new List<PrinterErrors>();

                    throw new PrinterException(GetErrorMessageFromResult(result.Result, ref printerErrorsList), bufferSendBytes, send)
                    {
                        ErrorCode = result.Result,
                        ListPrinterErrors = printerErrorsList,
                        PrinterErrors = printerErrorsList.FirstOrDefault()
                    };
                }
                return result;
            }
            catch (PrinterException ex)
            {
                // PrinterExceptions raised above are logged and rethrown unchanged.
                LogMethodHook?.Invoke(MSLogLevel.Error, $"{ex.ToString()}{Environment.NewLine}{ex.StackTrace}");
                throw;
            }
            catch (Exception ex)
            {
                LogMethodHook?.Invoke(MSLogLevel.Error, $"{ex.ToString()}{Environment.NewLine}{ex.StackTrace}");
                // Any other failure, such as a short buffer or a port error, is wrapped with the
                // raw bytes received so far and ErrorCode -1.
                throw new PrinterException($"{ex.Message}{Environment.NewLine}{ex.StackTrace}", bufferSendBytes, send)
                {
                    ErrorCode = -1
                };
            }
        }

        /// <summary>
        /// Основной метод для получения логотипа
        /// </summary>
        /// <returns></returns>
        private Packet ReceiveLogoData()
        {
            // No pause and no retry: this first byte alone decides the path.
            byte code = ReadByte();

            switch (code)
            {
                // Both 0x06 and 0x15 go on to read a frame; any other first byte throws with the
                // code appended in decimal.
                case 0x06:
                case 0x15:
                    Packet result = new Packet();
                    byte preamble = ReadByte();
                    while (preamble == 0x16)
                    {
                        preamble = ReadByte();
                    }
                    // A 0x05 right after the 0x16 run means no frame follows and null is returned,
                    // so callers have to handle null.
                    if (preamble == 0x05)
                    {
                        return null;
                    }
                    // No data part is read here: the checksum follows the reserved byte directly.
                    var length = ReadByte();

                    result.No = ReadByteAndSkipDle();
                    result.Code = ReadByteAndSkipDle();
                    result.Status = ReadByteAndSkipDle();
                    result.Result = ReadByteAndSkipDle();

                    var reservedByte = ReadByteAndSkipDle();
                    result.Reserved = new ReservedByte(reservedByte);

                    var RCS = ReadByteAndSkipDle();

                    var calculatedRCS = CalculateResponseChecksum(result);

                    if (RCS != calculatedRCS)
                    {
                        throw new Exception(Properties.Resources.PackageCorrupted);
                    }

                    byte postamble = ReadByte();
                    var BCC = ReadByte();


                    // ErrorCode is Result, as in ReceiveData.
                    if (result.Status != 0 || result.Result != 0)
                    {
                        List<PrinterErrors> printerErrorsList = new List<PrinterErrors>();

                        throw new PrinterException(GetErrorMessageFromStatusAndResult(result.Status, result.Result, ref printerErrorsList), null, null)
                        {
                            ErrorCode = result.Result,
                            ListPrinterErrors = printerErrorsList,
                            PrinterErrors = printerErrorsList.FirstOrDefault()
                        };
                    }

                    return result;


                default:
                    throw new Exception(Properties.Resources.UnknownResponceFromPrinter + code.ToString());
            }
        }

        /// <summary>
        /// Основной метод для построения сериал пакета
        /// </summary>
        /// <returns></returns>
        private Packet ReceiveSerialPortData()
        {
            // Acknowledgement handling matches ReceiveData, but without the initial 300 ms pause.
            var code = ReadByte();

            if (code == 0x15)
            {
                throw new Exception("NAK");
            }

            if (code != 0x06)
            {
                bool flagResponse06 = false;
                for (int i = 0; i < 3; i++)
                {
                    System.Threading.Thread.Sleep(30);
                    code = ReadByte();
                    if (code == 0x15)
                    {
                        throw new Exception("NAK");
                    }
                    if (code == 0x06)
                    {
                        flagResponse06 = true;
                        break;
                    }
                }
                if (!flagResponse06)
                {
                    throw new Exception(Properties.Resources.UnknownResponceFromPrinter + " " + code.ToString());
                }
            }

            var result = new Packet();

            byte preamble = ReadByte();
            while (preamble == 0x16)
            {
                preamble = ReadByte();
            }

            var length = ReadByte();

            result.No = ReadByteAndSkipDle();
            result.Code = ReadByteAndSkipDle();
            result.Status = ReadByteAndSkipDle();
            result.Result = ReadByteAndSkipDle();

            var reservedByte = ReadByteAndSkipDle();
            result.Reserved = new ReservedByte(reservedByte);

            List<byte> len = new List<byte>();

            // The data part is length-prefixed: one decoded byte n, then n decoded bytes, read
            // only under the same status conditions as ReceiveData.
            if ((result.Status == 0 && result.Result == 0) ||
                    (result.Status != 0 && result.Result != 0 && result.Reserved.WillCommandFinish))
            {
                var ret = ReadByteAndSkipDle();
                len.Add(ret);

                var ret2 = ReadBytesAndSkipDle(ret);
                len.AddRange(ret2);
            }

            // Data keeps the length byte in front, so n = 3 gives Data = [3, a, b, c], and the
            // checksum includes that length byte; when nothing was read, Data is empty.
            result.Data = len.ToArray();

            var RCS = ReadByteAndSkipDle();

            var calculatedRCS = CalculateResponseChecksum(result);

            if (RCS != calculatedRCS)
            {
                throw new Exception(Properties.Resources.PackageCorrupted);
            }

            byte postamble = ReadByte();
            var BCC = ReadByte();

            // Any nonzero Status or Result throws here; there is no option to ignore them.
            if (result.Status != 0 || result.Result != 0)
            {
                List<PrinterErrors> printerErrorsList = new List<PrinterErrors>();

                throw new PrinterException(GetErrorMessageFromStatusAndResult(result.Status, result.Result, ref printerErrorsList), null, null)
                {
                    ErrorCode = result.Result,
                    ListPrinterErrors = printerErrorsList,
                    PrinterErrors = printerErrorsList.FirstOrDefault()
                };
            }

            return result;
        }

        /// <summary>
        /// Основной метод для получения пакета с модема
        /// </summary>
        /// <param name="ignoreStatus17">игнорировать статус коды 17</param>
        /// <returns></returns>
        private Packet ReceiveModemData(bool ignoreStatus17 = false)
        {
            // No initial pause; acknowledgement handling otherwise matches ReceiveData.
            var code = ReadByte();

            if (code == 0x15)
            {
                throw new Exception("NAK");
            }

            if (code != 0x06)
            {
                bool flagResponse06 = false;
                for (int i = 0; i < 3; i++)
                {
                    System.Threading.Thread.Sleep(30);
                    code = ReadByte();
                    if (code == 0x15)
                    {
                        throw new Exception("NAK");
                    }
                    if (code == 0x06)
                    {
                        flagResponse06 = true;
                        break;
                    }
                }
                if (!flagResponse06)
                {
                    throw new Exception(Properties.Resources.UnknownResponceFromPrinter + " " + code.ToString());
                }
            }


            var result = new Packet();

            byte preamble = ReadByte();
            while (preamble == 0x16)
            {
                preamble = ReadByte();
            }

            // Length byte read only to advance the stream.
            var length = ReadByte();

            result.No = ReadByteAndSkipDle();
            result.Code = ReadByteAndSkipDle();
            result.Status = ReadByteAndSkipDle();
            result.Result = ReadByteAndSkipDle();

            var reservedByte = ReadByteAndSkipDle();
            result.Reserved = new ReservedByte(reservedByte);

            List<byte> dataFromModem = new List<byte>();


            // The data part always starts with a modem status byte; only status 0 is followed by a
            // two-byte length and that many payload bytes.
            var modemStatus = ReadByteAndSkipDle();

            dataFromModem.Add(modemStatus);

            if (modemStatus == 0x00)
            {
                var dataLen = ReadBytesAndSkipDle(2);
                dataFromModem.AddRange(dataLen);
                // BitConverter uses the host byte order; on a little-endian host the bytes 05 00
                // give a length of 5. Data then holds the status, the two length bytes and the
                // payload.
                UInt16 Length = BitConverter.ToUInt16(dataLen, 0);
                var dataAnswer = ReadBytesAndSkipDle(Length);
                dataFromModem.AddRange(dataAnswer);
            }

            result.Data = dataFromModem.ToArray();

            var RCS = ReadByteAndSkipDle();

            var calculatedRCS = CalculateResponseChecksum(result);

            // A checksum mismatch here reports ProtocolError rather than PackageCorrupted.
            if (RCS != calculatedRCS)
            {
                throw new Exception(Properties.Resources.ProtocolError);
            }

            byte postamble = ReadByte();
            var BCC = ReadByte();

            // Only the modem status is checked; the packet's Status and Result are not turned into
            // errors here. With ignoreStatus17 set, every nonzero modem status is returned to the
            // caller instead of thrown.
            if (modemStatus != 0 && !ignoreStatus17)
            {
                throw new PrinterException(GetErrorMessageFromModem(modemStatus), null, null)
                {
                    ErrorCode = modemStatus
                };
            }

            return result;
        }

        /// <summary>
        /// Расчет контрольной суммы для модема
        /// </summary>
        /// <param name="packet"></param>
        /// <returns></returns>
        private byte CalculateRequestChecksum(Packet packet)
        {
            // Byte additions wrap modulo 256, and the negated sum makes No + Code + parameters +
            // checksum equal 0 modulo 256. Example: No 1, Code 2 and no parameters give sum 3 and
            // checksum 0xFD.
            byte crc = 0;

            crc += packet.No;
            crc += packet.Code;

            foreach (var item in packet.Parameters)
            {
                crc += item;
            }

            return (byte)(~crc + 1);
        }

        /// <summary>
        /// Расчет контрольной суммы для логотипа
        /// </summary>
        /// <param name="logo"></param>
        /// <returns></returns>
        private byte CalculateLogoChecksum(byte[] logo)
        {
            // Same two's-complement sum over every logo byte; an empty array gives 0.
            byte crc = 0;

            foreach (var item in logo)
            {
                crc += item;
            }

            return (byte)(~crc + 1);
        }

        /// <summary>
        /// Получение контрольной суммы пакета
        /// </summary>
        /// <param name="packet"></param>
        /// <returns></returns>
        private byte CalculateResponseChecksum(Packet packet)
        {
            // Covers the five header fields and Data, skipping Data when it is null; zero-valued
            // data bytes leave the result unchanged.
            byte crc = 0;

            crc += packet.No;
            crc += packet.Code;
            crc += packet.Status;
            crc += packet.Result;
            crc += packet.Reserved.Byte;

            if (packet.Data != null)
            {
                foreach (var item in packet.Data)
                {
                    crc += item;
                }
            }

            return (byte)(~crc + 1);
        }

        /// <summary>
        /// Чтение байта из порта
        /// </summary>
        /// <returns></returns>
        private byte ReadByte()
        {
            // Requests one byte from the port's base stream, which blocks until data arrives; each
            // byte read is written to the log in text form.
            byte[] buffer = new byte[1];
            _serialPort.BaseStream.Read(buffer, 0, buffer.Length);
            WriteToLog(1, ByteArrayToString(new byte[] { buffer[0] }), "");
            return buffer[0];
        }

        /// <summary>
        /// Замена байтов в массиве
        /// </summary>
        /// <param name="src"></param>
        /// <param name="search"></param>
        /// <returns></returns>
        private List<byte> ReplaceBytes(byte[] src, byte[] search)
        {
            // Collects every position greater than zero where the search sequence starts;
            // FindBytes begins one past the previous hit, so each call moves forward until it
            // returns -1.
            int index = 0;
            List<int> allfind = new List<int>();
            while (index != -1)
            {

                index = FindBytes(src.ToArray(), search, index);
                if (index > 0)
                {
                    allfind.Add(index);
                }
            }

            List<int> changepositions = new List<int>();

            // Pairs adjacent hits, marks the first of each pair for removal and skips the second
            // so it cannot pair again. Example: hits at 5, 6, 7 and 9 mark only 5, so the 0x10 at
            // 6 survives as the collapsed value and those at 7 and 9 stay.
            for (int i = 0; i < allfind.Count(); i++)
            {
                if (i + 1 != allfind.Count())
                {
                    if (allfind[i] + 1 == allfind[i + 1])
                    {
                        changepositions.Add(allfind[i]);
                        i++;
                    }
                }
            }

            List<byte> result = src.ToList();

            // Removing from the highest index down keeps the remaining indexes valid.
            changepositions.Reverse();
            foreach (var item in changepositions)
            {
                result.RemoveAt(item);
            }

            return result;
        }


        /// <summary>
        /// 3.18.15. РЎРѕРі Рё РІРµСЂСЃРёСЏ РїСЂРѕРіСЂР°РјРјРЅРѕРіРѕ РѕР±РµСЃРїРµС‡РµРЅРёСЏ РЅР°Р»РѕРіРѕРІРѕРіРѕ Р°РїРїР°СЂР°С‚Р°, РїСЂРѕС€РёС‚РѕРіРѕ РІ РіРѕСЃСѓРґР°СЂСЃС‚РІРµРЅРЅРѕРј РїСЂРѕРіСЂР°РјРјРЅРѕ-С‚РµС…РЅРёС‡РµСЃРєРѕРј С†РµРЅС‚СЂРµ
        /// 
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public string GetInfoVersionFirmware(ushort password = 0)
        {
            // Takes objectLock so the request and reply of ReadModemLogs run serialized with other
            // code that holds the same lock; the text of the second log entry is returned.
            lock (objectLock)
            {
                return ReadModemLogs(password).Logs[1].Messsage;
            }
        }

        /// <summary>
        /// 3.18.27. Р”Р°С‚Р° Рё РІСЂРµРјСЏ РїСЂРѕС€РёРІРєРё РџРћ Р±Р»РѕРєР° РЈРЎРў-РњРќ
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public string GetInfoVersionFirmwareBoard(ushort password = 0)
        {
            // Under the same lock, reads through GetMemory with fixed arguments and returns the
            // first element as text.
            lock (objectLock)
            {
                return GetMemory(0x61FD, 16, 1)[0].ToString();
            }
        }

        /// <summary>
        /// Метод поиска байтов
        /// </summary>
        /// <param name="src"></param>
        /// <param name="find"></param>
        /// <param name="startindex"></param>
        /// <returns></returns>
        private int FindBytes(byte[] src, byte[] find, int startindex = 0)
        {
            int index = -1;
            int matchIndex = 0;
            // A positive startindex is treated as the previous hit, so the search begins one byte
            // after it; 0 searches from the start.
            if (startindex != 0 && startindex > 0) startindex = startindex + 1;
            for (int i = startindex; i < src.Length; i++)
            {
                // After a mismatch, matching restarts at 1 if the byte equals the first search
                // byte, else at 0. With a one-byte search, as ReplaceBytes uses, this returns the
                // first index holding that byte, or -1.
                if (src[i] == find[matchIndex])
                {
                    if (matchIndex == (find.Length - 1))
                    {
                        index = i - matchIndex;
                        break;
                    }
                    matchIndex++;
                }
                else if (src[i] == find[0])
                {
                    matchIndex = 1;
                }
                else
                {
                    matchIndex = 0;
                }
            }
            return index;
        }

        /// <summary>
        /// Чтение байта с пропуском DLE
        /// </summary>
        /// <returns></returns>
        private byte ReadByteAndSkipDle()
        {
            // 0x10 works as an escape: the byte after it is returned instead, so 10 10 reads as
            // 0x10 and 10 X reads as X.
            byte result = ReadByte();
            if (result == 0x10)
            {
                result = ReadByte();
            }
            return result;
        }

        /// <summary>
        /// Чтение байтов с пропуском DLE
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        private byte[] ReadBytesAndSkipDle(int length)
        {
            // length counts decoded bytes, so up to twice as many bytes may be taken from the
            // port.
            var result = new byte[length];

            for (int i = 0; i < length; i++)
            {
                byte bufByte = ReadByte();

                if (bufByte == 0x10)
                {
                    bufByte = ReadByte();
                }

                result[i] = bufByte;
            }

            return result;
        }

        /// <summary>
        /// Подготовка массива байтов для отправки с пропуском байта DLE
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private List<byte> PrepareBytesForSending(List<byte> bytes)
        {
            // Inverse of ReadBytesAndSkipDle: every 0x10 is written twice, so [01, 10, 02] becomes
            // [01, 10, 10, 02].
            List<byte> ret = new List<byte>();
            foreach (byte b in bytes)
            {
                ret.Add(b);
                if (b == 0x10)
                {
                    ret.Add(b); // РµСЃР»Рё Р±Р°Р№С‚ 16( Р° С‚Рѕ Рё Р±РѕР»СЊС€Рµ ) С‚Рѕ РїРѕРІС‚РѕСЂСЏРµРј РµРіРѕ.
                }
            }
            return ret;
        }

        /// <summary>
        /// РџРѕР»СѓС‡РµРЅРёРµ РѕС‚РІРµС‚Р° РїРѕ СЃС‚Р°С‚СѓСЃ Рё СЂРµР·СѓР»СЊС‚Р°С‚Р°
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="resultCode"></param>
        /// <returns></returns>
        private string GetErrorMessageFromStatusAndResult(byte statusCode, byte resultCode, ref List<PrinterErrors> printerErrors)
        {
            // Picks the table by which codes are nonzero; with both set, the status text comes
            // first and printerErrors receives status flags before result flags. Both zero returns
            // null.
            if (statusCode != 0 && resultCode == 0)
            {
                return GetErrorMessageFromStatus(statusCode, ref printerErrors);
            }
            if (statusCode == 0 && resultCode != 0)
            {
                return GetErrorMessageFromResult(resultCode, ref printerErrors);
            }
            if (statusCode != 0 && resultCode != 0)
            {
                return GetErrorMessageFromStatus(statusCode, ref printerErrors)
                    + GetErrorMessageFromResult(resultCode, ref printerErrors);
            }

            return null;
        }

        /// <summary>
        /// РџРѕР»СѓС‡РµРЅРёРµ РѕС€РёР±РєРё РїРѕ СЂРµР·СѓР»СЊС‚Р°С‚Р°
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private string GetErrorMessageFromResult(byte errorCode, ref List<PrinterErrors> printerErrors)
        {
            // Only 0x02 also adds a PrinterErrors value (OutOfPaper); other codes give text only.
            // Unlisted codes fall to the default, which appends the code in decimal and a closing
            // parenthesis.
            switch (errorCode)
            {
                case 0x01: return Properties.Resources.Error1;
                case 0x02: printerErrors.Add(PrinterErrors.OutOfPaper); return Properties.Resources.Error2;
                case 0x04: return Properties.Resources.Error3;
                case 0x06: return Properties.Resources.Error4;
                case 0x08: return Properties.Resources.Error5;
                case 0x0A: return Properties.Resources.Error6;
                case 0x10: return Properties.Resources.Error7;
                case 0x13: return Properties.Resources.Error8;
                case 0x14: return Properties.Resources.Error9;
                case 0x15: return Properties.Resources.Error10;
                case 0x16: return Properties.Resources.Error11;
                case 0x17: return Properties.Resources.Error12;
                case 0x18: return Properties.Resources.Error13;
                case 0x19: return Properties.Resources.Error14;
                case 0x1A: return Properties.Resources.Error15;
                case 0x1B: return Properties.Resources.Error16;
                case 0x1C: return Properties.Resources.Error17;
                case 0x1E: return Properties.Resources.Error18;
                case 0x1F: return Properties.Resources.Error19;
                case 0x20: return Properties.Resources.Error20;
                case 0x21: return Properties.Resources.Error21;
                case 0x22: return Properties.Resources.Error22;
                case 0x23: return Properties.Resources.Error23;
                case 0x24: return Properties.Resources.Error24;
                case 0x25: return Properties.Resources.Error25;
                case 0x26: return Properties.Resources.Error26;
                case 0x27: return Properties.Resources.Error27;
                case 0x28: return Properties.Resources.Error28;
                case 0x29: return Properties.Resources.Error29;
                case 0x2A: return Properties.Resources.Error30;
                case 0x2B: return Properties.Resources.Error31;
                case 0x2C: return Properties.Resources.Error32;
                case 0x2D: return Properties.Resources.Error33;
                case 0x2E: return Properties.Resources.Error34;
                case 0x2F: return Properties.Resources.Error35;
                case 0x30: return Properties.Resources.Error36;
                case 0x33: return Properties.Resources.Error138;
                case 0x36: return Properties.Resources.Error139;
                case 0x37: return Properties.Resources.Error140;
                case 0x38: return Properties.Resources.Error141;
                case 0x3A: return Properties.Resources.Error142;
                case 0x3B: return Properties.Resources.Error143;
                default: return Properties.Resources.Error37 + " " + errorCode.ToString() + ").";
            }
        }

        /// <summary>
        /// РџРѕР»СѓС‡РµРЅРёРµ РѕС€РёР±РєРё РїРѕ СЃС‚Р°С‚СѓСЃСѓ
        /// </summary>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        private string GetErrorMessageFromStatus(byte statusCode, ref List<PrinterErrors> printerErrors)
        {
            // BitArray puts the least significant bit at index 0, and each set bit appends its
            // message and a space in bit order. Example: 0x05 sets bits 0 and 2, giving Error38
            // then Error40 and flags PrinterNotReady then ErrorOrOverflowOfFiscalMemory, so
            // FirstOrDefault in callers picks PrinterNotReady.
            BitArray statusBits = new BitArray(new byte[] { statusCode });
            StringBuilder result = new StringBuilder();
            if (statusBits[0])
            {
                result.Append(Properties.Resources.Error38 + " ");
                printerErrors.Add(PrinterErrors.PrinterNotReady);
            }
            if (statusBits[1])
            {
                result.Append(Properties.Resources.Error39 + " ");
                printerErrors.Add(PrinterErrors.ModemError);
            }
            if (statusBits[2])
            {
                result.Append(Properties.Resources.Error40 + " ");
                printerErrors.Add(PrinterErrors.ErrorOrOverflowOfFiscalMemory);
            }
            if (statusBits[3])
            {
                // Bits 3 and 4 add text but no PrinterErrors value.
                result.Append(Properties.Resources.Error41 + " ");
            }
            if (statusBits[4])
            {
                result.Append(Properties.Resources.Error42 + " ");
            }
            if (statusBits[5])
            {
                result.Append(Properties.Resources.Error43 + " ");
                printerErrors.Add(PrinterErrors.CommandDisabledUntilZreport);
            }
            if (statusBits[6])
            {
                result.Append(Properties.Resources.Error44 + " ");
                printerErrors.Add(PrinterErrors.ReductionOfOperatingSupplyVoltage);
            }
            if (statusBits[7])
            {
                result.Append(Properties.Resources.Error45 + " ");
                printerErrors.Add(PrinterErrors.CommandDoesNotExistOrIsProhibitedInThisMode);
            }
            return result.ToString();
        }
    }
}
