/*
 * Builds and sends fiscal printer commands for service-report barcodes, periodic reports, tax-rate
 * programming, advertising and customer-display lines, cash drawer movements, payments and sales.
 * Each public method first takes objectLock and validates its arguments. It then packs them with
 * BitConverter and the shared _encoding into a byte list, wraps that in a Packet with the current
 * OperationNo and a command code, calls SendData and then BuildFromReceived, and decodes any reply
 * from result.Data. Holding the lock across that send-and-read pair keeps one caller's reply from
 * being read by another. Money travels as integer hundredths and quantities as thousandths, and
 * several single-byte and 32-bit fields carry flags in high bits set through BitArray.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using Microsoft.Extensions.Logging;
using System.Reflection;
using System.Security.Cryptography;
using System.Globalization;
using ZenmeTia.Enums;
using ZenmeTia.Packets;
using ZenmeTia.Domain;
using ZenmeTia.Factories;
using ZenmeTia.Interfaces;
using CurrentResx = RENLAREX.FiscalPrinter.Standart.Properties.Resources;

namespace ZenmeTia
{
    public partial class FiscalPrinter : IFiscalPrinter_v1
    {
        /// <summary>
        /// Печать штрих кода в сервисном отчете
        /// </summary>
        public void PrintServiceReportBarcode(string barcode)
        {

            lock (objectLock)
            {
                // Accepts 1 to 16 characters; null, empty and longer strings are rejected before
                // anything is sent.
                if (string.IsNullOrEmpty(barcode))
                {
                    throw new ArgumentException(CurrentResx.BarcodeEmpty);
                }

                if (barcode.Length > 16)
                {
                    throw new ArgumentException(CurrentResx.BarcodeLength);
                }

                // The parameter is the 254 marker byte, one length byte and the encoded barcode.
                // For a 12-character barcode, BitConverter.GetBytes(12) yields four bytes and
                // Take(1) keeps the first, which on a little-endian host is 0x0C.
                List<byte> parameter = new List<byte>();
                //признак печати штриход-кода
                parameter.Add(254);
                //длина штрих-кода
                parameter.AddRange(BitConverter.GetBytes(barcode.Length).Take(1).ToArray());
                //штрих-код
                parameter.AddRange(_encoding.GetBytes(barcode));

                // Command code 40 is shared with CloseServiceReport; the first parameter byte, 254
                // here and 255 there, is what tells the two requests apart.
                Packet packet = new Packet { No = OperationNo, Code = 40, Parameters = parameter.ToArray() };
                this.SendData(packet, MethodBase.GetCurrentMethod().Name);
                this.BuildFromReceived();
            }
        }

        /// <summary>
        /// Закрыть сервисный отчет
        /// </summary>
        public void CloseServiceReport()
        {
            lock (objectLock)
            {
                Packet packet = new Packet();
                packet.No = this.OperationNo;
                packet.Code = 40;
                // A single 255 byte with no payload, in contrast to the 254-marked request built
                // in PrintServiceReportBarcode.
                packet.Parameters = new[] { (byte)255 };

                this.SendData(packet, MethodBase.GetCurrentMethod().Name);
                this.BuildFromReceived();
            }
        }

        /// <summary>
        /// Печать полного отчета в заданном диапазоне дат
        /// </summary>
        public void PrintLongPeriodicReport(ushort reportPassword, DateTime startDate, DateTime endDate)
        {
            lock (objectLock)
            {
                // Both dates must lie between 2002-01-01 and midnight of 2099-12-31. Because the
                // upper bound has a zero time part, 2099-12-31 with any later time of day is
                // rejected. The order of start and end is not compared.
                var minDateAllowed = new DateTime(2002, 1, 1);
                var maxDateAllowed = new DateTime(2099, 12, 31);

                if (startDate < minDateAllowed)
                {
                    throw new ArgumentException(CurrentResx.DateReport1);
                }

                if (startDate > maxDateAllowed)
                {
                    throw new ArgumentException(CurrentResx.DateReport2);
                }

                if (endDate < minDateAllowed)
                {
                    throw new ArgumentException(CurrentResx.DateReport3);
                }

                if (endDate > maxDateAllowed)
                {
                    throw new ArgumentException(CurrentResx.DateReport4);
                }

                // The parameter is the two-byte password followed by the start and end date bytes
                // from ConvertDateToBytes, in that order.
                var startBytes = ConvertDateToBytes(startDate);
                var endBytes = ConvertDateToBytes(endDate);

                var parameter = new List<byte>();
                parameter.AddRange(BitConverter.GetBytes(reportPassword));
                parameter.AddRange(startBytes);
                parameter.AddRange(endBytes);

                var packet = new Packet { No = this.OperationNo, Code = 17, Parameters = parameter.ToArray() };
                // Unlike most commands here, SendData is given false as its third argument.
                this.SendData(packet, MethodBase.GetCurrentMethod().Name, false);

                this.BuildFromReceived();
            }
        }

        /// <summary>
        /// Печать краткого периодического отчета
        /// </summary>
        public void PrintShortPeriodicReport(ushort reportPassword, DateTime startDate, DateTime endDate)
        {
            lock (objectLock)
            {
                // Uses the same date window and checks as PrintLongPeriodicReport; only the
                // command code, 26 instead of 17, and the two-argument SendData call differ.
                var minDateAllowed = new DateTime(2002, 1, 1);
                var maxDateAllowed = new DateTime(2099, 12, 31);

                if (startDate < minDateAllowed)
                {
                    throw new ArgumentException(CurrentResx.DateReport1);
                }

                if (startDate > maxDateAllowed)
                {
                    throw new ArgumentException(CurrentResx.DateReport2);
                }

                if (endDate < minDateAllowed)
                {
                    throw new ArgumentException(CurrentResx.DateReport3);
                }

                if (endDate > maxDateAllowed)
                {
                    throw new ArgumentException(CurrentResx.DateReport4);
                }

                var startBytes = ConvertDateToBytes(startDate);
                var endBytes = ConvertDateToBytes(endDate);

                var parameter = new List<byte>();
                parameter.AddRange(BitConverter.GetBytes(reportPassword));
                parameter.AddRange(startBytes);
                parameter.AddRange(endBytes);

                var packet = new Packet { No = this.OperationNo, Code = 26, Parameters = parameter.ToArray() };
                this.SendData(packet, MethodBase.GetCurrentMethod().Name);

                this.BuildFromReceived();
            }
        }

        /// <summary>
        /// Печать отчета в заданном промежутке сменных отчетов (по номеру смены)
        /// </summary>
        public void PrintPeriodicReportByNumbers(ushort reportPassword, ushort reportStartNo, ushort reportEndNo)
        {
            lock (objectLock)
            {
                // Six bytes: the password and the first and last shift numbers, each a ushort. No
                // range or order check is made on the numbers.
                var parameter = new List<byte>();
                parameter.AddRange(BitConverter.GetBytes(reportPassword));
                parameter.AddRange(BitConverter.GetBytes(reportStartNo));
                parameter.AddRange(BitConverter.GetBytes(reportEndNo));

                var packet = new Packet { No = this.OperationNo, Code = 31, Parameters = parameter.ToArray() };
                this.SendData(packet, MethodBase.GetCurrentMethod().Name);

                this.BuildFromReceived();
            }
        }

        /// <summary>
        /// Считывание ставок налогов
        /// </summary>
        public TaxRates ReadTaxRates()
        {
            lock (objectLock)
            {
                // The reply is laid out as follows: Data[0] is the rate count, Data[1..3] the
                // programming date, then one two-byte rate per group from offset 4, then a type
                // byte.
                Packet packet = new Packet { No = this.OperationNo, Code = 44, Parameters = new byte[] { } };

                this.SendData(packet, MethodBase.GetCurrentMethod().Name);
                var result = this.BuildFromReceived();

                var taxRates = new TaxRates();
                var ratesCount = result.Data[0];

                taxRates.ProgrammingDate = ConvertBytesToDate(result.Data.Skip(1).Take(3).ToArray());

                // Counts the rates read so the offset of the type byte after them can be found; it
                // ends equal to ratesCount.
                var resultOfGroupCount = 0;

                for (var i = 0; i < ratesCount; i++)
                {
                    resultOfGroupCount++;

                    // Each raw rate is in hundredths, so 2000 becomes 20.00. Only indexes 0 to 4
                    // are stored. Any further rates are read and counted for the offset, but no
                    // group receives them.
                    var rate = BitConverter.ToInt16(result.Data.Skip(4 + (i*2)).Take(2).ToArray(), 0);
                    switch (i)
                    {
                        case 0:
                            taxRates.GroupA = decimal.Divide(rate, 100M); break;
                        case 1:
                            taxRates.GroupB = decimal.Divide(rate, 100M); break;
                        case 2:
                            taxRates.GroupC = decimal.Divide(rate, 100M); break;
                        case 3:
                            taxRates.GroupD = decimal.Divide(rate, 100M); break;
                        case 4:
                            taxRates.GroupE = decimal.Divide(rate, 100M); break;
                    }
                }

                // With five rates the type byte sits at Data[4 + 5*2] = Data[14]. Bit 4 set means
                // IsTaxRateIncluded is false, the same convention WriteTaxRates uses.
                var typeTaxBits = new BitArray(new byte[] { result.Data[4 + resultOfGroupCount * 2] });
                taxRates.IsTaxRateIncluded = !typeTaxBits[4];

                return taxRates;
            }
        }

        /// <summary>
        /// Задать ставки налогов
        /// </summary>
        public void WriteTaxRates(ushort programmingPassword, TaxRates taxRates)
        {
            lock (objectLock)
            {
                // Five rates, groups A to E, are sent regardless of how many ReadTaxRates reports.
                byte taxCount = 5;

                // Bit 1 of the type byte is always set, and bit 4 is set when rates are not
                // included, so the byte is 0x02 for included rates and 0x12 otherwise.
                BitArray bitArrayType = new BitArray(8);
                bitArrayType[1] = true;
                bitArrayType[4] = !taxRates.IsTaxRateIncluded;
                byte[] taxType = new byte[1];
                bitArrayType.CopyTo(taxType, 0);

                List<byte> parameter = new List<byte>();
                parameter.AddRange(BitConverter.GetBytes(programmingPassword));
                parameter.Add(taxCount);

                // Each rate is multiplied by 100, truncated to int and cut to its first two bytes.
                // For example, 20.00 becomes 2000 and is sent as D0 07 on a little-endian host.
                parameter.AddRange(BitConverter.GetBytes((int)(taxRates.GroupA * 100)).Take(2).ToArray());
                parameter.AddRange(BitConverter.GetBytes((int)(taxRates.GroupB * 100)).Take(2).ToArray());
                parameter.AddRange(BitConverter.GetBytes((int)(taxRates.GroupC * 100)).Take(2).ToArray());
                parameter.AddRange(BitConverter.GetBytes((int)(taxRates.GroupD * 100)).Take(2).ToArray());
                parameter.AddRange(BitConverter.GetBytes((int)(taxRates.GroupE * 100)).Take(2).ToArray());

                parameter.Add(taxType[0]);

                // The parameter totals 14 bytes: two password bytes, the count, ten rate bytes and
                // the type byte.
                Packet packet = new Packet { No = this.OperationNo, Code = 25, Parameters = parameter.ToArray() };
                this.SendData(packet, MethodBase.GetCurrentMethod().Name);
                this.BuildFromReceived();
            }
        }

        /// <summary>
        /// Запись рекламной строки
        /// </summary>
        public void WriteAdvertisingLine(byte lineNo, string text, bool doubleWidth, bool doubleHeight)
        {
            lock (objectLock)
            {
                // Line numbers 1 to 9 are accepted; ConvertAdvertisingLineNo turns them into the
                // byte actually sent.
                if (lineNo < 1)
                {
                    throw new ArgumentException(CurrentResx.MinAllowedValue + " " + (byte)1);
                }
                else if (lineNo > 9)
                {
                    throw new ArgumentException(CurrentResx.MaxAllowedValue + " " + (byte)9);
                }

                // Doubled text allows at most 20 characters and plain text 36. A 25-character
                // doubled line fails on the first test and never reaches the 36 check.
                if ((doubleWidth || doubleHeight) && text.Length > 20)
                {
                    throw new ArgumentException(string.Format(CurrentResx.LengthLineMastExceed, 20));
                }
                else if (text.Length > 36)
                {
                    throw new ArgumentException(string.Format(CurrentResx.LengthLineMastExceed, 36));
                }


                byte lineNoConverted = ConvertAdvertisingLineNo(lineNo);

                // The length byte also carries the size flags: bit 6 for double width and bit 7
                // for double height. A 15-character double-width line gives 15 + 64 = 79. Lengths
                // up to 36 stay below bit 6, so the flags never overlap the count.
                BitArray arrayLenth = new BitArray(new[] { (byte)text.Length });
                if (doubleWidth)
                {
                    arrayLenth[6] = true;
                }

                if (doubleHeight)
                {
                    arrayLenth[7] = true;
                }

                byte[] lenthAndDoubleSize = new byte[1];
                arrayLenth.CopyTo(lenthAndDoubleSize, 0);

                List<byte> parameter = new List<byte>();
                parameter.Add(lineNoConverted);
                parameter.Add(lenthAndDoubleSize[0]);
                // The packet holds the converted line number, the length-and-flags byte, then the
                // encoded text.
                parameter.AddRange(_encoding.GetBytes(text));

                Packet packet = new Packet { No = this.OperationNo, Code = 23, Parameters = parameter.ToArray() };

                this.SendData(packet, MethodBase.GetCurrentMethod().Name);
                this.BuildFromReceived();
            }
        }

        /// <summary>
        /// Чтение рекламной строки
        /// </summary>
        public String ReadAdvertisingLine(byte lineNo)
        {
            lock (objectLock)
            {
                if (lineNo < 1)
                {
                    throw new ArgumentException(CurrentResx.MinAllowedValue + " " + (byte)1);
                }
                else if (lineNo > 9)
                {
                    throw new ArgumentException(CurrentResx.MaxAllowedValue + " " + (byte)9);
                }

                // Validation and mapping match WriteAdvertisingLine, so both methods send the same
                // line byte for a given number.
                byte lineNoConverted = ConvertAdvertisingLineNo(lineNo);

                Packet packet = new Packet();
                packet.No = this.OperationNo;
                packet.Code = 23;
                // Command 23 again; a 255 in the length position, with no text after it, is what
                // distinguishes this request from the write in WriteAdvertisingLine.
                packet.Parameters = new[] { lineNoConverted, (byte)255 };

                this.SendData(packet, MethodBase.GetCurrentMethod().Name);
                var result = this.BuildFromReceived();

                // The reply is a length byte followed by that many text bytes; a zero length
                // returns an empty string without decoding.
                var len = result.Data[0];
                var text = string.Empty;
                if (len > 0)
                {
                    var data = new byte[len];
                    Buffer.BlockCopy(result.Data, 1, data, 0, len);
                    text = _encoding.GetString(data);

                }

                return text;
            }
        }

        /// <summary>
        /// Вывод заданной строки информации на дисплей покупателя
        /// </summary>
        public void WriteLineToCustomerDisplay(byte lineNo, string text)
        {
            lock (objectLock)
            {
                if (lineNo < 1)
                {
                    throw new ArgumentException(CurrentResx.MinAllowedValue + " " + (byte)1);
                }
                else if (lineNo > 2)
                {
                    throw new ArgumentException(CurrentResx.MaxAllowedValue + " " + (byte)2);
                }

                if (text.Length > 20)
                {
                    throw new ArgumentException(string.Format(CurrentResx.LengthLineMastExceed, 20));
                }

                byte lineCount = lineNo == 1 ? (byte)0 : (byte)1;

                List<byte> parameter = new List<byte>();
                parameter.Add(lineCount);
                // The length byte counts the characters of text, and the encoded bytes follow it.
                parameter.Add((byte)text.Length);
                parameter.AddRange(_encoding.GetBytes(text));

                Packet packet = new Packet { No = this.OperationNo, Code = 27, Parameters = parameter.ToArray() };

                this.SendData(packet, MethodBase.GetCurrentMethod().Name);
                this.BuildFromReceived();
            }
        }

        /// <summary>
        /// Открытие денежного ящика
        /// </summary>
        public void OpenCashDrawer()
        {
            lock (objectLock)
            {
                // Parameterless command; the reply is read only to complete the exchange.
                Packet packet = new Packet { No = this.OperationNo, Code = 29, Parameters = new byte[] { } };

                this.SendData(packet, MethodBase.GetCurrentMethod().Name);
                this.BuildFromReceived();
            }
        }

        /// <summary>
        /// Протяжка ленты
        /// </summary>
        public void LineFeed()
        {
            lock (objectLock)
            {
                // Like the next three methods, this sends an empty parameter list and consumes the
                // reply without inspecting it; only the command code differs.
                Packet packet = new Packet { No = this.OperationNo, Code = 14, Parameters = new byte[] { } };

                this.SendData(packet, MethodBase.GetCurrentMethod().Name);
                this.BuildFromReceived();
            }
        }

        /// <summary>
        /// Переключение устройства в режим подключения к компьютеру
        /// </summary>
        public void SwitchOnlineMode()
        {
            lock (objectLock)
            {
                Packet packet = new Packet { No = this.OperationNo, Code = 36, Parameters = new byte[] { } };

                this.SendData(packet, MethodBase.GetCurrentMethod().Name);
                this.BuildFromReceived();
            }
        }

        /// <summary>
        /// Переключение устройства в режим дисплея покупателя
        /// </summary>
        public void SwitchCustomerDisplayMode()
        {
            lock (objectLock)
            {
                Packet packet = new Packet { No = this.OperationNo, Code = 37, Parameters = new byte[] { } };

                this.SendData(packet, MethodBase.GetCurrentMethod().Name);
                this.BuildFromReceived();
            }
        }

        /// <summary>
        /// Переключение питания автоподрезчика ленты
        /// </summary>
        public void SwitchPaperCutterMode()
        {
            lock (objectLock)
            {
                Packet packet = new Packet { No = this.OperationNo, Code = 46, Parameters = new byte[] { } };

                this.SendData(packet, MethodBase.GetCurrentMethod().Name);
                this.BuildFromReceived();
            }
        }

        /// <summary>
        /// Считывание наличной суммы в денежном ящике
        /// </summary>
        public decimal ReadCashDrawerAmount()
        {
            lock (objectLock)
            {
                Packet packet = new Packet { No = this.OperationNo, Code = 33, Parameters = new byte[] { } };
                this.SendData(packet, MethodBase.GetCurrentMethod().Name, false);
                var result = this.BuildFromReceived();
                // The reply is copied into a zeroed eight-byte buffer so a shorter reply can still
                // be read as Int64. A four-byte reply 10 27 00 00 reads as 10000 and returns
                // 100.00 on a little-endian host.
                byte[] bytes = new byte[8];
                Array.Copy(result.Data, bytes, result.Data.Length);
                return decimal.Divide(BitConverter.ToInt64(bytes, 0), 100);
            }
        }

        /// <summary>
        /// Включение печати логотипа
        /// </summary>
        public void EnableLogoPrinting(ushort programmingPassword)
        {
            lock (objectLock)
            {
                // Seven bytes: the password, the enable flag 1, then two zero ushort fields.
                var parameter = new List<byte>();
                parameter.AddRange(BitConverter.GetBytes(programmingPassword));
                parameter.Add(1);
                parameter.AddRange(BitConverter.GetBytes((ushort)0));
                parameter.AddRange(BitConverter.GetBytes((ushort)0));

                var packet = new Packet { No = this.OperationNo, Code = 45, Parameters = parameter.ToArray() };
                this.SendData(packet, MethodBase.GetCurrentMethod().Name);

                this.BuildFromReceived();
            }
        }

        /// <summary>
        /// Отключение печати логотипа
        /// </summary>
        public void DisableLogoPrinting(ushort programmingPassword)
        {
            lock (objectLock)
            {
                // Identical to EnableLogoPrinting except that the flag byte is 0.
                var parameter = new List<byte>();
                parameter.AddRange(BitConverter.GetBytes(programmingPassword));
                parameter.Add(0);
                parameter.AddRange(BitConverter.GetBytes((ushort)0));
                parameter.AddRange(BitConverter.GetBytes((ushort)0));

                var packet = new Packet { No = this.OperationNo, Code = 45, Parameters = parameter.ToArray() };
                this.SendData(packet, MethodBase.GetCurrentMethod().Name);

                this.BuildFromReceived();
            }
        }

        /// <summary>
        /// Внесение денег в денежный ящик
        /// </summary>
        public int AddMoneyToCashDrawer(decimal addAmount)
        {
            lock (objectLock)
            {
                // The amount must be above zero and at most 21474836.47, which is int.MaxValue
                // hundredths, so the cents value fits the four bytes sent.
                if(addAmount <= decimal.Zero)
                {
                    throw new ArgumentException(CurrentResx.AmountMustBeGreaterThanZero);
                }
                else if(addAmount > 21474836.47M)
                {
                    throw new ArgumentException(CurrentResx.MaxAllowedAmount + " " + 21474836.47M.ToString(CultureInfo.CurrentCulture));
                }

                // Converted to hundredths with any further decimals truncated, then cut to four
                // bytes: 150.25 becomes 15025, sent as B1 3A 00 00 on a little-endian host.
                byte[] amount = BitConverter.GetBytes((long)decimal.Multiply(addAmount, 100)).Take(4).ToArray();

                Packet packet = new Packet { No = this.OperationNo, Code = 16, Parameters = amount};
                this.SendData(packet, MethodBase.GetCurrentMethod().Name);
                var result = this.BuildFromReceived();

                // Returns the first four reply bytes as an Int32, with no division by 100 applied
                // to it.
                return BitConverter.ToInt32(result.Data, 0);
            }
        }

        /// <summary>
        /// Выдача денег из денежного ящика
        /// </summary>
        public int GiveMoneyFromCashDrawer(decimal giveAmount)
        {
            lock (objectLock)
            {
                // Same checks and encoding as AddMoneyToCashDrawer; only command code 24 and the
                // false argument to SendData differ.
                if (giveAmount <= decimal.Zero)
                {
                    throw new ArgumentException(CurrentResx.AmountMustBeGreaterThanZero);
                }
                else if (giveAmount > 21474836.47M)
                {
                    throw new ArgumentException(CurrentResx.MaxAllowedAmount + " " + 21474836.47M.ToString(CultureInfo.CurrentCulture));
                }

                byte[] amount = BitConverter.GetBytes((long)decimal.Multiply(giveAmount, 100)).Take(4).ToArray();

                Packet packet = new Packet { No = this.OperationNo, Code = 24, Parameters = amount };
                this.SendData(packet, MethodBase.GetCurrentMethod().Name, false);
                var result = this.BuildFromReceived();

                return BitConverter.ToInt32(result.Data, 0);
            }
        }

        /// <summary>
        /// Формирование чека в любой форме оплаты
        /// </summary>
        /// <returns>Возвращает номер чека и внесенную сумму без учета сдачи</returns>
        public PaymentResult Payment(PaymentType paymentType, decimal paymentAmount, 
            bool isServiceReceipt, bool closeReceipt, ulong productCodeFuel = 255)
        {
            lock (objectLock)
            {
            // Like the other commands, Payment takes the lock. It also calls
            // ReadDayReportNonTagOnlySaleCount, which sends its own packet.
            if (paymentAmount < decimal.Zero)
            {
                throw new ArgumentException(CurrentResx.AmountCanNotLessZero);
            }
            else if (paymentAmount > 21474836.47M)
            {
                throw new ArgumentException(CurrentResx.MaxAllowedAmount2 + " " + 21474836.47M.ToString(CultureInfo.CurrentCulture));
            }

            // The type byte is the PaymentType value with bit 6 set for a service receipt; a value
            // of 1, for example, becomes 65.
            byte formType = (byte)paymentType;
            BitArray typeArray = new BitArray(new[] { formType });

            if (isServiceReceipt)
            {
                typeArray[6] = true;
            }

            byte[] type = new byte[1];
            typeArray.CopyTo(type, 0);

            // Zero passes validation. The amount goes as four bytes of hundredths, and bit 31 is
            // set when the receipt is to be closed: 50.00 is 5000 = 0x00001388, or 0x80001388 when
            // closing. The 21474836.47 cap keeps the value itself below bit 31.
            byte[] amount = BitConverter.GetBytes((long)decimal.Multiply(paymentAmount, 100)).Take(4).ToArray();
            BitArray amountArray = new BitArray(amount);

            if (closeReceipt)
            {
                amountArray[31] = true;
            }

            amountArray.CopyTo(amount, 0);

            List<byte> parameter = new List<byte>();
            parameter.Add(type[0]);
            parameter.AddRange(amount);
            // Convert.ToByte throws OverflowException for productCodeFuel above 255, so the
            // default of 255 is the largest value accepted. A trailing zero byte completes the
            // seven-byte parameter.
            parameter.Add(Convert.ToByte(productCodeFuel));
            parameter.Add(0);

            Packet packet = new Packet { No = this.OperationNo, Code = 20, Parameters = parameter.ToArray() };
            this.SendData(packet, MethodBase.GetCurrentMethod().Name);
            var result = this.BuildFromReceived();

            PaymentResult paymentResult = new PaymentResult();
            // An empty reply leaves the PaymentResult at its defaults.
            if (result.Data.Length != 0)
            {
                byte[] amountArr = new byte[4];
                Buffer.BlockCopy(result.Data, 0, amountArr, 0, 4);
                BitArray amountArray2 = new BitArray(amountArr);
                // Bit 31 of the first four reply bytes sets IsRest. It is cleared before the
                // amount is read so the flag does not make the Int32 negative.
                if (amountArray2[31])
                {
                    paymentResult.IsRest = true;
                }

                // This runs after this payment's reply is already held in result, so the extra
                // exchange cannot disturb it. It re-enters objectLock, which the same thread may
                // do.
                var dayReport = ReadDayReportNonTagOnlySaleCount();
                paymentResult.ReceiptNumber = dayReport.SaleCount;

                byte[] amountArr2 = new byte[4];
                amountArray2[31] = false;
                amountArray2.CopyTo(amountArr2, 0);
                
                var resultAmount = BitConverter.ToInt32(amountArr2, 0);
                // A zero amount also sets IsRest whether or not bit 31 was set; any other value is
                // divided by 100.
                if (resultAmount == 0)
                {
                    paymentResult.IsRest = true;
                    paymentResult.Amount = resultAmount;
                }
                else
                {
                    paymentResult.Amount = decimal.Divide(resultAmount, 100);
                }

                // Only an eight-byte reply carries a second Int32, stored as PaketNumber; other
                // lengths leave it at its default.
                if (result.Data.Length == 8)
                {
                    byte[] resultPackNumberB = new byte[4];
                    Buffer.BlockCopy(result.Data, 4, resultPackNumberB, 0, 4);
                    paymentResult.PaketNumber = BitConverter.ToInt32(resultPackNumberB, 0);
                }
            }

            return paymentResult;
            }
        }

        /// <summary>
        /// Формирование чека в любой форме оплаты
        /// </summary>
        /// <param name="productNameFromMemory">Установить true если наименование товара хранится в памяти устройства</param>
        /// <param name="productName">Наименование товара. Максимум 75 символов</param>
        /// <param name="productQuantity">Максимально 16777.215</param>
        /// <param name="productPrice">Максимально 21474836.47</param>
        /// <returns>Возвращает сумму продаж по данному коду товара и сумму всего чека</returns>
        public SaleResult Sale(ulong productCode, TaxRateGroup taxRateGroup, bool productNameFromMemory, string productName, decimal productQuantity, decimal productPrice, bool printProductBarcode)
        {
            lock (objectLock)
            {

                // Cleanup runs before the length check, so the 75-character limit applies to the
                // cleaned name. A name stored in memory is neither cleaned nor checked.
                if (!productNameFromMemory)
                {
                    productName = ReplaceBadSymbols(productName);
                }

                // 281474976710655 is 2^48 - 1, the largest value that fits the six code bytes
                // taken below.
                if (productCode > new decimal(281474976710655))
                {
                    throw new ArgumentException(CurrentResx.MaxProdId + " " + new decimal(281474976710655));
                }

                if (!productNameFromMemory && productName.Length > 75)
                {
                    throw new ArgumentException(string.Format(CurrentResx.LengthName, 75));
                }

                // The quantity cap 16777.215 is 2^24 - 1 thousandths, the most three bytes hold.
                // The price bounds are plus or minus int.MaxValue hundredths.
                if (productQuantity <= decimal.Zero)
                {
                    throw new ArgumentException(CurrentResx.QtyMustGrZero);
                }
                else if (productQuantity > 16777.215M)
                {
                    throw new ArgumentException(CurrentResx.MaxProdQty + " " + 16777.215M);
                }

                if (productPrice < -21474836.47M)
                {
                    throw new ArgumentException(CurrentResx.MinProdPrice + " " + -21474836.47M);
                }
                else if (productPrice > 21474836.47M)
                {
                    throw new ArgumentException(CurrentResx.MaxProdPrice + " " + 21474836.47M);
                }

                // The quantity is sent in thousandths, truncated and cut to three bytes: 2.5
                // becomes 2500, sent as C4 09 00 on a little-endian host.
                byte[] quantity = BitConverter.GetBytes((int)decimal.Multiply(productQuantity, 1000)).Take(3).ToArray();

                // The control byte starts as 3, with bits 0 and 1 set; printing the barcode adds
                // bit 6, giving 67.
                BitArray controlBits = new BitArray(new byte[] { 3 });
                if(printProductBarcode)
                {
                    controlBits[6] = true;
                }

                byte[] control = new byte[1];
                controlBits.CopyTo(control, 0);

                // The price is sign-and-magnitude: the absolute value in hundredths, with bit 31
                // as the sign. For example, -12.34 gives -1234, which is flipped to 1234, and then
                // bit 31 makes 0x800004D2.
                int converValue = (int)decimal.Multiply(productPrice, 100);
                if (productPrice < decimal.Zero)
                {
                    converValue *= -1;
                }

                byte[] price = BitConverter.GetBytes(converValue);
                BitArray priceArray = new BitArray(price);

                priceArray[31] = productPrice < decimal.Zero ? true : false;
                priceArray.CopyTo(price, 0);

                byte taxType;
                decimal taxRate;

                // Groups A to F map to type bytes 128 to 133; any other enum value throws before a
                // packet is built.
                switch (taxRateGroup)
                {
                    case TaxRateGroup.A:
                        {
                            taxType = 128;
                            taxRate = InitialTaxRates.GroupA;
                            break;
                        }
                    case TaxRateGroup.B:
                        {
                            taxType = 129;
                            taxRate = InitialTaxRates.GroupB;
                            break;
                        }
                    case TaxRateGroup.C:
                        {
                            taxType = 130;
                            taxRate = InitialTaxRates.GroupC;
                            break;
                        }
                    case TaxRateGroup.D:
                        {
                            taxType = 131;
                            taxRate = InitialTaxRates.GroupD;
                            break;
                        }
                    case TaxRateGroup.E:
                        {
                            taxType = 132;
                            taxRate = InitialTaxRates.GroupE;
                            break;
                        }
                    case TaxRateGroup.F:
                        {
                            taxType = 133;
                            break;
                        }
                    default:
                        {
                            throw new ArgumentException(CurrentResx.UnknownTaxGroup);
                        }
                }

                // The low six bytes of the code are kept, matching the 2^48 - 1 limit checked
                // above.
                byte[] resultProdCode = BitConverter.GetBytes(productCode).Take(6).ToArray();

                List<byte> parameter = new List<byte>();
                parameter.AddRange(quantity);
                parameter.Add(control[0]);
                parameter.AddRange(price);
                parameter.Add(taxType);

                // A 255 in the length position marks a name held in device memory, and no name
                // bytes follow it; otherwise a length byte and the encoded name are sent.
                if (productNameFromMemory)
                {
                    parameter.Add(255);
                }
                else
                {
                    parameter.Add((byte)productName.Length);
                    parameter.AddRange(_encoding.GetBytes(productName));
                }

                parameter.AddRange(resultProdCode);

                // The parameter order is three quantity bytes, the control byte, four price bytes,
                // the tax type, the name part and six code bytes.
                Packet packet = new Packet { No = this.OperationNo, Code = 18, Parameters = parameter.ToArray() };

                this.SendData(packet, MethodBase.GetCurrentMethod().Name);
                var result = this.BuildFromReceived();

                // The reply holds two Int32 values in hundredths: the product amount at offset 0
                // and the receipt amount at offset 4.
                var productAmount = BitConverter.ToInt32(result.Data, 0);
                var receiptAmount = BitConverter.ToInt32(result.Data, 4);

                return new SaleResult { ProductAmount = decimal.Divide(productAmount, 100), ReceiptAmount = decimal.Divide(receiptAmount, 100) };
            }

        }
    }
}
