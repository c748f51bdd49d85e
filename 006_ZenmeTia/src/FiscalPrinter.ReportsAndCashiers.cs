/*
 * Sends fiscal printer commands for product, report, payment-type, modem-log, password, cashier
 * and receipt-copy operations, and decodes the binary replies into domain objects. Each public
 * method holds objectLock for its whole exchange. It builds a Packet from OperationNo, a command
 * code and a parameter payload, sends it with SendData, then reads the answer with
 * BuildFromReceived and picks fields at fixed byte offsets. Money values arrive as integer
 * hundredths and are divided by 100. Several readers tolerate a specific PrinterException by going
 * on with tempPackageToRecived, and the RENLAREX7000 model shifts some report offsets because its
 * payment blocks are longer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Text;
using ZenmeTia.Domain;
using ZenmeTia.Enums;
using ZenmeTia.Interfaces;
using ZenmeTia.Packets;
using Properties = RENLAREX.FiscalPrinter.Standart.Properties;

#pragma warning disable 419
namespace ZenmeTia
{
	public partial class FiscalPrinter : IFiscalPrinter_v1
	{
		#region Только для продукции имеющей декларацию

		/// <summary>
		///     Чтение описания продукции для продукции имеющей декларацию
		/// </summary>
		/// <param name="productCode">Код продукции</param>
		/// <returns>Продукция</returns>
		public Product ReadProductFuel(ulong productCode)
		{
			// Holding objectLock across validation, send and receive keeps another command on this
			// instance from slipping between SendData and the BuildFromReceived that reads its
			// answer.
			lock (objectLock)
			{
				var product = new Product();
				// Valid fuel product codes are 1 to 255; anything outside throws before any bytes
				// are sent.
				if (productCode < 1)
				{
					throw new ArgumentException(Properties.Resources.MinProdId + " " + 1M);
				}
				// Fuel product codes travel in one byte, as in WriteProductFuel and SaleFuel, so 255
				// is the largest code the printer can be asked for.
				if (productCode > 255)
				{
					throw new ArgumentException(Properties.Resources.MaxProdId + " " + 255M);
				}

				// BitConverter gives eight bytes for a ulong and only the first is kept; on a
				// little-endian machine that is the low byte, so code 200 becomes the single byte
				// 200, which the 255 check makes lossless.
				var productCodeBytes = BitConverter.GetBytes(productCode).Take(1).ToArray();
				var packet = new Packet { No = OperationNo, Code = 62, Parameters = productCodeBytes };
				SendData(packet, MethodBase.GetCurrentMethod().Name, true);
				var packetRecived = BuildFromReceived();
				// The first reply byte is the tax group. Values 0–5 and the same values with the
				// high bit set (128–133) both map to A–F, so 130 = 128 + 2 gives C; any other
				// value throws.
				switch (packetRecived.Data[0])
				{
					case 0:
					case 128: { product.TaxRateGroup = TaxRateGroup.A; } break;
					case 1:
					case 129: { product.TaxRateGroup = TaxRateGroup.B; } break;
					case 2:
					case 130: { product.TaxRateGroup = TaxRateGroup.C; } break;
					case 3:
					case 131: { product.TaxRateGroup = TaxRateGroup.D; } break;
					case 4:
					case 132: { product.TaxRateGroup = TaxRateGroup.E; } break;
					case 5:
					case 133: { product.TaxRateGroup = TaxRateGroup.F; } break;
					default:
						{
							throw new Exception(Properties.Resources.UnknownTaxGroup + " " + packetRecived.Data[0]);
						}
				}
				// A fresh Product carrying only the decoded tax group; the name and measure are
				// filled in below.
				product = new Product { TaxRateGroup = product.TaxRateGroup };

				//Имя длина поля 25 байтов 
				var productNameBytes = new byte[25];
				// The name field is 25 bytes starting at reply offset 2, after the tax byte and
				// one more byte.
				Buffer.BlockCopy(packetRecived.Data, 2, productNameBytes, 0, 25);
				//Ищем конец имени первый байт 0
				var endIndex = FindBytes(productNameBytes, new byte[] { 0 }, 0);
				// With no zero terminator the whole 25 bytes are the name; with the bytes of
				// "DIESEL" followed by 0, endIndex is 6 and only those six bytes are decoded.
				if (endIndex < 0) endIndex = productNameBytes.Length;
				//Копируем 
				var buff = new byte[endIndex];
				Buffer.BlockCopy(productNameBytes, 0, buff, 0, endIndex);
				product.Name = _encoding.GetString(buff);
				// The last reply byte selects the unit: 0 is litres, 1 is cubic metres, and any
				// other value leaves FuelMeasure at its default.
				switch (packetRecived.Data[packetRecived.Data.Length - 1])
				{ //Тип продукции декларируемой 30 байтов Имя, не используется 1 байт, единица измерения 1 байт
					case 0:
						{
							product.FuelMeasure = FuelMeasure.Liter;
						}
						break;
					case 1:
						{
							product.FuelMeasure = FuelMeasure.CubicMetr;
						}
						break;
				}

				return product;
			}
		}

		#endregion Только для продукции имеющей декларацию

		#region Чтение суммового отчета

		/// <summary>
		///     Чтение суммового отчета
		/// </summary>
		/// <returns>Суммовой отчет</returns>
		public ReceiptReport ReadReceiptReport()
		{
			lock (objectLock)
			{
			var packet = new Packet { No = OperationNo, Code = 43, Parameters = new byte[0] };
			SendData(packet, MethodBase.GetCurrentMethod().Name, true);
			var packetRecived = new Packet();
			try
			{
				packetRecived = BuildFromReceived();
			}
			catch (PrinterException e)
			{
				// A PrinterNotReady error does not abort the report; parsing goes on with the
				// packet held in tempPackageToRecived, while any other printer error is rethrown.
				if (e.PrinterErrors == PrinterErrors.PrinterNotReady)
				{
					packetRecived = tempPackageToRecived;
				}
				else throw;
			}

			var tagShift = 0;
			// For RENLAREX7000 the payment-type block holds 16 entries instead of 10. That is 24
			// more bytes at 4 bytes each.
			if (_printerTypes == PrinterTypes.RENLAREX7000) tagShift = 6;

			var totalAmounts = new ReceiptReport();
			var amounts = new List<decimal>();
			// Six tax-group totals, four bytes each, fill offsets 0–23; a raw value of 12345
			// becomes 123.45.
			for (var i = 0; i < 6; i++)
			{
				var amount = ((decimal)BitConverter.ToInt32(packetRecived.Data, i * 4)) / 100;
				amounts.Add(amount);
			}
			totalAmounts.SaleAmountByTaxRateGroups = amounts.ToArray();

			amounts = new List<decimal>();
			// Payment-type totals start at offset 24. There are 10 entries (offsets 24–63)
			// normally and 16 (offsets 24–87) on RENLAREX7000.
			for (var i = 0; i < 10 + tagShift; i++)
			{
				var index = 24 + i * 4;
				var amount = ((decimal)BitConverter.ToInt32(packetRecived.Data, index)) / 100;
				amounts.Add(amount);
			}
			totalAmounts.SaleAmountByPaymentType = amounts.ToArray();
			// The sale count is the final reply byte alone, so it can only be 0–255.
			totalAmounts.SaleCount = packetRecived.Data.Last();
			return totalAmounts;
			}
		}

		#endregion Чтение суммового отчета

		#region Чтение и Запись типа платежа оплаты

		/// <summary>
		///     Чтение имени типа оплаты
		/// </summary>
		/// <param name="paymentTypeNo">Номер типа оплаты</param>
		/// <returns>Имя типа оплаты</returns>
		public string ReadPaymentTypeName(byte paymentTypeNo)
		{
			lock (objectLock)
			{
				// Payment types are numbered 1–16 for callers and sent zero-based, so type 1 goes
				// out as index 0.
				if (paymentTypeNo < 1)
					throw new ArgumentException(Properties.Resources.MinPayNumber + " " + (byte)1);
				if (paymentTypeNo > 16)
					throw new ArgumentException(Properties.Resources.MaxPayNumber + " " + (byte)16);

				// The payload is a two-byte group of 0, the zero-based index and a zero length
				// byte, the same layout WritePaymentTypeName uses but with no name bytes.
				const short paymentGroup = 0;
				var b = BitConverter.GetBytes(paymentGroup);
				var v2 = (byte)(paymentTypeNo - 1);
				var paramList = new List<byte>();
				paramList.AddRange(b);
				paramList.Add(v2);
				paramList.Add(0x00);
				var packet = new Packet { No = OperationNo, Code = 50, Parameters = paramList.ToArray() };
				SendData(packet, MethodBase.GetCurrentMethod().Name, true);
				var packetRecived = BuildFromReceived();
				// The reply is length-prefixed: the first byte gives the count of name bytes that
				// follow. For example, [4, 'C','A','S','H'] decodes to "CASH".
				var mass = new byte[packetRecived.Data[0]];
				Buffer.BlockCopy(packetRecived.Data, 1, mass, 0, packetRecived.Data[0]);
				return _encoding.GetString(mass);
			}
		}

		/// <summary>
		///     Запись имени типа оплаты
		/// </summary>
		/// <param name="paymentTypeNo">Номер типа оплаты</param>
		/// <param name="paymentTypeName">Имя типа оплаты</param>
		public void WritePaymentTypeName(byte paymentTypeNo, string paymentTypeName)
		{
			lock (objectLock)
			{
				if (paymentTypeNo < 1)
					throw new ArgumentException(Properties.Resources.MinPayNumber + " " + (byte)1);
				if (paymentTypeNo > 16)
					throw new ArgumentException(Properties.Resources.MaxPayNumber + " " + (byte)16);
				if (string.IsNullOrEmpty(paymentTypeName))
					throw new ArgumentException(Properties.Resources.PayTypeNameEmpty);
				// The 15 limit is checked on the character count, and that count is also what goes
				// into the length byte sent below.
				if (paymentTypeName.Length > 15)
					throw new ArgumentException(string.Format(Properties.Resources.TypePayNameLength, 15));

				const short paymentGroup = 0;
				var b = BitConverter.GetBytes(paymentGroup);
				var v2 = (byte)(paymentTypeNo - 1);
				var j = (byte)paymentTypeName.Length;
				var nameTypePayment = _encoding.GetBytes(paymentTypeName);
				var paramList = new List<byte>();
				paramList.AddRange(b);
				paramList.Add(v2);
				paramList.Add(j);
				paramList.AddRange(nameTypePayment);
				var packet = new Packet { No = OperationNo, Code = 50, Parameters = paramList.ToArray() };
				SendData(packet, MethodBase.GetCurrentMethod().Name, false);
				// The reply is not used, but reading it here takes the answer off the line and
				// lets a printer error surface as an exception.
				BuildFromReceived();
			}
		}

		#endregion

		#region Чтение дневного отчета
		/// <summary>
		///     Чтение сменного отчета
		/// </summary>
		/// <returns>Сменнной отчет</returns>
		public DayReport ReadDayReport(bool getTimeZreport = false)
		{
			lock (objectLock)
			{
				var packet = new Packet { No = OperationNo, Code = 42, Parameters = new byte[0] };
				SendData(packet, MethodBase.GetCurrentMethod().Name, true);
				var packetRecived = new Packet();
				// A CommandDisabledUntilZreport error is tolerated in this and every later
				// exchange of this method; the data then comes from tempPackageToRecived.
				try
				{
					packetRecived = BuildFromReceived();
				}
				catch (PrinterException e)
				{
					if (e.PrinterErrors == PrinterErrors.CommandDisabledUntilZreport)
					{
						packetRecived = tempPackageToRecived;
					}
					else
						throw;
				}
				var tagShift = 0;
				// On RENLAREX7000 the sale payment block grows from 40 to 64 bytes. Every later
				// field is shifted by 24, and fields after the return payment block are shifted
				// twice.
				if (_printerTypes == PrinterTypes.RENLAREX7000) tagShift = 24;
				var dayReport = new DayReport();
				try
				{
					// The first reply has sale fields, then return fields: counts are two-byte
					// integers and amounts are four-byte hundredths.
					dayReport.SaleCount = BitConverter.ToInt16(packetRecived.Data, 0);
					dayReport.SaleByTaxRateGroupCount = ConvertByteArrayToDecimalArray(packetRecived.Data.Skip(2).Take(24).ToArray());
					// The sale payment block is 40 bytes (26–65) normally and 64 bytes (26–89) on
					// RENLAREX7000, so the sale margin moves from 66 to 90.
					dayReport.SaleByPaymentTypeCount = ConvertByteArrayToDecimalArray(packetRecived.Data.Skip(26).Take(40 + tagShift).ToArray());
					dayReport.SaleMarginAmount = (((decimal)BitConverter.ToInt32(packetRecived.Data, 66 + tagShift)) / 100);
					dayReport.SaleDiscountAmount = (((decimal)BitConverter.ToInt32(packetRecived.Data, 70 + tagShift)) / 100);
					dayReport.AddedMoneyAmount = (((decimal)BitConverter.ToInt32(packetRecived.Data, 74 + tagShift)) / 100);
					dayReport.ReturnCount = BitConverter.ToInt16(packetRecived.Data, 78 + tagShift);
					dayReport.ReturnByTaxRateGroupCount = ConvertByteArrayToDecimalArray(packetRecived.Data.Skip(80 + tagShift).Take(24).ToArray());
					// The return payment block also grows by tagShift, starting at 128 and ending
					// at 191 on RENLAREX7000. That is why the return margin is read at 144 + 24 +
					// 24 = 192.
					dayReport.ReturnByPaymentTypeCount = ConvertByteArrayToDecimalArray(packetRecived.Data.Skip(104 + tagShift).Take(40 + tagShift).ToArray());
					dayReport.ReturnMarginAmount = (((decimal)BitConverter.ToInt32(packetRecived.Data, 144 + tagShift + tagShift)) / 100);
					dayReport.ReturnDiscountAmount = (((decimal)BitConverter.ToInt32(packetRecived.Data, 148 + tagShift + tagShift)) / 100);
					dayReport.GivenMoneyAmount = (((decimal)BitConverter.ToInt32(packetRecived.Data, 152 + tagShift + tagShift)) / 100);
				}
				catch (Exception e)
				{
					// Any out-of-range read or conversion error while decoding is rethrown as a
					// PrinterException carrying the sent and received byte buffers.
					throw new PrinterException(e.Message + Environment.NewLine + e.StackTrace, bufferSendBytes, bufferReciveBytes);
				}
				// The same packet, still with command 42, is re-sent with a new OperationNo and a
				// one-byte sub-request; sub-requests 0 to 5 each return a different part of the
				// day report.
				packet.No = OperationNo;
				packet.Parameters = new byte[] { 0 };
				SendData(packet, MethodBase.GetCurrentMethod().Name, true);
				try
				{
					packetRecived = BuildFromReceived();
				}
				catch (PrinterException e)
				{
					if (e.PrinterErrors == PrinterErrors.CommandDisabledUntilZreport)
					{
						packetRecived = tempPackageToRecived;
					}
					else
						throw;
				}
				// Sub-request 0 gives the Z report counter at offset 0, the last Z report date (3
				// bytes at 6) and time (2 bytes at 9), the last X report date at 11 and the
				// product count at 14.
				dayReport.ZReportNo = BitConverter.ToInt16(packetRecived.Data, 0);

				var lastZReportFiscalPrinterDate = ConvertBytesToDate(packetRecived.Data.Skip(6).Take(3).ToArray());
				var lastZReportFiscalPrinterTime = ConvertBytesToTime(packetRecived.Data.Skip(9).Take(2).ToArray());
				dayReport.ShiftEndDateTime = new DateTime(lastZReportFiscalPrinterDate.Year, lastZReportFiscalPrinterDate.Month, lastZReportFiscalPrinterDate.Day, lastZReportFiscalPrinterTime.Hours, lastZReportFiscalPrinterTime.Minutes, 0);

				dayReport.XReportLastDate = ConvertBytesToDate(packetRecived.Data.Skip(11).Take(3).ToArray());
				dayReport.ProductCount = BitConverter.ToInt16(packetRecived.Data, 14);

				packet.No = OperationNo;
				packet.Parameters = new byte[] { 1, };
				SendData(packet, MethodBase.GetCurrentMethod().Name, true);
				try
				{
					packetRecived = BuildFromReceived();
				}
				catch (PrinterException e)
				{
					if (e.PrinterErrors == PrinterErrors.CommandDisabledUntilZreport)
					{
						packetRecived = tempPackageToRecived;
					}
					else
						throw;
				}
				// Sub-request 1 returns only tax amounts per group, so the whole data array is
				// converted.
				dayReport.TaxByTaxRateGroupAmount = ConvertByteArrayToDecimalArray(packetRecived.Data);

				packet.No = OperationNo;
				packet.Parameters = new byte[] { 2 };
				SendData(packet, MethodBase.GetCurrentMethod().Name, true);

				try
				{
					packetRecived = BuildFromReceived();
				}
				catch (PrinterException e)
				{
					if (e.PrinterErrors == PrinterErrors.CommandDisabledUntilZreport)
					{
						packetRecived = tempPackageToRecived;
					}
					else
						throw;
				}
				// Sub-request 2 holds the reset and cancel figures as pairs: sale then return
				// counts as two-byte values, then sale then return amounts as four-byte
				// hundredths.
				dayReport.SaleResetCount = BitConverter.ToInt16(packetRecived.Data, 0);
				dayReport.ReturnResetCount = BitConverter.ToInt16(packetRecived.Data, 2);

				dayReport.SaleResetAmount = (((decimal)BitConverter.ToInt32(packetRecived.Data, 4)) / 100);
				dayReport.ReturnResetAmount = (((decimal)BitConverter.ToInt32(packetRecived.Data, 8)) / 100);


				dayReport.SaleCancelCount = BitConverter.ToInt16(packetRecived.Data, 12);
				dayReport.ReturnCancelCount = BitConverter.ToInt16(packetRecived.Data, 14);

				dayReport.SaleCancelAmount = (((decimal)BitConverter.ToInt32(packetRecived.Data, 16)) / 100);
				dayReport.ReturnCancelAmount = (((decimal)BitConverter.ToInt32(packetRecived.Data, 20)) / 100);


				packet.No = OperationNo;
				packet.Parameters = new byte[] { 3 };
				SendData(packet, MethodBase.GetCurrentMethod().Name, true);

				try
				{
					packetRecived = BuildFromReceived();
				}
				catch (PrinterException e)
				{
					if (e.PrinterErrors == PrinterErrors.CommandDisabledUntilZreport)
					{
						packetRecived = tempPackageToRecived;
					}
					else
						throw;
				}
				// Sub-request 3 returns free memory as a four-byte integer at offset 0.
				dayReport.FreeMemory = BitConverter.ToInt32(packetRecived.Data, 0);

				packet.No = OperationNo;
				packet.Parameters = new byte[] { 4 };
				SendData(packet, MethodBase.GetCurrentMethod().Name, true);
				try
				{
					packetRecived = BuildFromReceived();
				}
				catch (PrinterException e)
				{
					if (e.PrinterErrors == PrinterErrors.CommandDisabledUntilZreport)
					{
						packetRecived = tempPackageToRecived;
					}
					else
						throw;
				}
				// Sub-request 4 returns year-to-date totals as eight-byte hundredths at offsets 0
				// and 8.
				dayReport.TotalFromBeginYear = (decimal)BitConverter.ToInt64(packetRecived.Data, 0) / 100;
				dayReport.TotalVatFromBeginYear = (decimal)BitConverter.ToInt64(packetRecived.Data, 8) / 100;

				packet.No = OperationNo;
				packet.Parameters = new byte[] { 5 };
				SendData(packet, MethodBase.GetCurrentMethod().Name, true);

				try
				{
					packetRecived = BuildFromReceived();
				}
				catch (PrinterException e)
				{
					if (e.PrinterErrors == PrinterErrors.CommandDisabledUntilZreport)
					{
						packetRecived = tempPackageToRecived;
					}
					else
						throw;
				}
				// Sub-request 5 holds two length-prefixed ASCII strings: the registration number's
				// length at 0 with its text from 1, and the key's length at 25 with its text from
				// 26. A length of 10 takes bytes 1–10.
				var sizeRNM = packetRecived.Data[0];

				dayReport.RegistrationNr_MEV = Encoding.ASCII.GetString(packetRecived.Data.Skip(1).Take(sizeRNM).ToArray());

				var sizeRK = packetRecived.Data.Skip(25).Take(1).ToArray()[0];

				dayReport.RegistrationKey_MEV = Encoding.ASCII.GetString(packetRecived.Data.Skip(26).Take(sizeRK).ToArray());

				// The counter read from the printer is lowered by one before it is returned and
				// before it selects the Z report block below.
				dayReport.ZReportNo -= 1;

				// When requested, the packets for that Z report are collected and joined into one
				// raw block, and the date-time decoded from it replaces XReportLastDate.
				if (getTimeZreport)
				{
					var collPackForZReport = GetCollPacksZ(dayReport.ZReportNo);
					var rawZ = GetRawPacket(collPackForZReport);
					DateTime zreportKSEF = DateTimeZReportFromBlockKSEFModem(rawZ);
					dayReport.XReportLastDate = zreportKSEF;
				}

				return dayReport;
			}
		}

		private DateTime DateTimeZReportFromBlockKSEFModem(byte[] bytes)
		{
			// Searches for the first byte equal to 13 anywhere in the block. The five bytes after
			// it are taken as a BCD date-time, and a block without that byte throws.
			int Tag15 = FindBytes(bytes, new byte[] { 13 }, 0);
			if (Tag15 == -1)
			{
				throw new PrinterException("Not Found Tag 15 from block", bufferSendBytes, bufferReciveBytes);
			}
			byte[] BcdString = new byte[5];
			Array.Copy(bytes, Tag15 + 1, BcdString, 0, 5);
			return BcdToDateTime(BcdString);
		}

		private static DateTime BcdToDateTime(byte[] input)
		{
			// Each byte is printed as two hex digits and parsed as decimal, which decodes BCD:
			// 0x45 gives "45" and then 45. The order is day, month, two-digit year offset from
			// 2000, hour and minute. A byte with a nibble above 9, such as 0x1A, makes
			// Convert.ToInt32 throw FormatException.
			int day = Convert.ToInt32(input[0].ToString("X2"));
			int month = Convert.ToInt32(input[1].ToString("X2"));
			int year = 2000 + Convert.ToInt32(input[2].ToString("X2"));
			int hour = Convert.ToInt32(input[3].ToString("X2"));
			int min = Convert.ToInt32(input[4].ToString("X2"));
			return new DateTime(year, month, day, hour, min, 0);
		}

		/// <summary>
		///     Чтение дневного отчета
		/// </summary>
		/// <remarks>
		///     Чтение дневного отчета
		/// </remarks>
		/// <returns>Сменнной отчет</returns>
		public DayReport ReadDayReportNonTagOnlySaleCount()
		{
			lock (objectLock)
			{
			// Sends only the first command 42 request, with no sub-requests. Unlike ReadDayReport,
			// it tolerates PrinterNotReady rather than CommandDisabledUntilZreport.
			var packet = new Packet { No = OperationNo, Code = 42, Parameters = new byte[0] };
			SendData(packet, MethodBase.GetCurrentMethod().Name, true);
			var packetRecived = new Packet();
			try
			{
				packetRecived = BuildFromReceived();
			}
			catch (PrinterException e)
			{
				if (e.PrinterErrors == PrinterErrors.PrinterNotReady)
				{
					packetRecived = tempPackageToRecived;
				}
				else
					throw;
			}
			var dayReport = new DayReport();
			try
			{
				dayReport.SaleCount = BitConverter.ToInt16(packetRecived.Data, 0);
			}
			catch (Exception e)
			{
				// A reply too short for the two-byte sale count is rethrown as a PrinterException
				// that includes the received data.
				throw new PrinterException(e.Message, bufferSendBytes, packetRecived.Data.ToList());
			}
			return dayReport;
			}
		}

		#endregion Чтение дневного отчета

		#region Чтение данных модема
		private PackageModemLogs ReadModemLogs(ushort programmingPassword)
		{
			// The payload is the programming password (two bytes), a two-byte value of 1 and the
			// byte 46, sent as command 53.
			var passwordBytes = BitConverter.GetBytes(programmingPassword);
			var osBytes = BitConverter.GetBytes((ushort)1);
			var paramList = new List<byte>();
			paramList.AddRange(passwordBytes);
			paramList.AddRange(osBytes);
			paramList.Add(46);

			var packet = new Packet { No = OperationNo, Code = 53, Parameters = paramList.ToArray() };

			SendData(packet, MethodBase.GetCurrentMethod().Name, false);
			var packetRecived = BuildFromReceived();
			// The first three reply bytes are skipped before the fixed-offset decoding.
			var packageModemLogs = BuildFromData(packetRecived.Data.Skip(3).ToArray());
			if (packetRecived.Data.Length < 4)
			{
				throw new ArgumentException(Properties.Resources.BadResponceFromPrinter + " " + packetRecived.Data.Length);
			}
			return packageModemLogs;
		}

		private PackageModemLogs BuildFromData(byte[] data)
		{
			var packageModemLogs = new PackageModemLogs();
			// Fixed offsets copy into arrays that PackageModemLogs must already provide, because
			// Buffer.BlockCopy throws on a null destination; only Events is allocated here.
			Buffer.BlockCopy(data, 0, packageModemLogs.Bit_Status, 0, 4);
			packageModemLogs.Bit_Status_lock72 = data[5];
			Buffer.BlockCopy(data, 6, packageModemLogs.ZN, 0, 5);
			Buffer.BlockCopy(data, 11, packageModemLogs.SD_Part_High, 0, 4);
			Buffer.BlockCopy(data, 16, packageModemLogs.SD_Part_Low, 0, 4);
			Buffer.BlockCopy(data, 21, packageModemLogs.Time_Elapsed, 0, 4);
			Buffer.BlockCopy(data, 26, packageModemLogs.Host_byte, 0, 60);
			// Host_byte is filled from two ranges: 60 bytes from offset 26 into positions 0–59,
			// then 50 bytes from offset 87 into positions 60–109.
			Buffer.BlockCopy(data, 87, packageModemLogs.Host_byte, 60, 50);
			// Everything from offset 137 to the end becomes Events. Data shorter than 137 bytes
			// gives a negative array size, which throws.
			packageModemLogs.Events = new byte[data.Length - 137];
			Buffer.BlockCopy(data, 137, packageModemLogs.Events, 0, data.Length - 137);
			return packageModemLogs;
		}

		#endregion

		#region Администраторские

		/// <summary>
		///     Чтение паролей
		/// </summary>
		/// <returns>Массив паролей 10 паролей</returns>
		public ushort[] ReadPasswords()
		{
			lock (objectLock)
			{
				byte[] paramList = {
					0x00, 0x62, //62 описание данных у ФР
					0x10, //количество, может быть только 0x10 = 16
					0x14 // Длина байта = 20 байт
				};
				var packet = new Packet { No = OperationNo, Code = 28, Parameters = paramList };
				SendData(packet, MethodBase.GetCurrentMethod().Name, false);
				// The reply is read without printer error checking, expecting 20 bytes that split
				// into ten two-byte passwords.
				var packetRecived = ReceiveDataWithoutErrorChecking(20);
				var passwords = new ushort[0x0A];
				for (var i = 0; i < passwords.Length; i++)
				{
					passwords[i] = BitConverter.ToUInt16(packetRecived.Data, i * 2);
				}
				return passwords;
			}
		}
		/// <summary>
		///     Запись пароля кассира
		/// </summary>
		/// <param name="cashierNo"></param>
		/// <param name="oldPassword"></param>
		/// <param name="newPassword"></param>
		public void WriteCashierPassword(byte cashierNo, ushort oldPassword, ushort newPassword)
		{
			lock (objectLock)
			{
				if (cashierNo < 1)
					throw new ArgumentException(Properties.Resources.MinCashierNumberLength + " " + (byte)1);
				if (cashierNo > 8)
					throw new ArgumentException(Properties.Resources.MaxCashierNumberLength + " " + (byte)8);

				// Cashiers 1–8 map to password slots 0–7; the programming and report passwords
				// below use slots 8 and 9.
				var operationNoPwd = (byte)(cashierNo - 1);

				WritePassword(operationNoPwd, oldPassword, newPassword);
			}
		}
		/// <summary>
		///     Запись пароля программирования
		/// </summary>
		/// <param name="oldPassword"></param>
		/// <param name="newPassword"></param>
		public void WriteProgrammingPassword(ushort oldPassword, ushort newPassword)
		{
			lock (objectLock)
			{
				WritePassword(0x08, oldPassword, newPassword);
			}
		}

		/// <summary>
		///     Запись пароля отчетов
		/// </summary>
		/// <param name="oldPassword"></param>
		/// <param name="newPassword"></param>
		public void WriteReportPassword(ushort oldPassword, ushort newPassword)
		{
			lock (objectLock)
			{
				WritePassword(0x09, oldPassword, newPassword);
			}
		}

		/// <summary>
		///     Запись данных
		/// </summary>
		/// <param name="no"></param>
		/// <param name="password"></param>
		/// <param name="name"></param>
		public void WriteCashier(byte no, ushort password, string name)
		{
			lock (objectLock)
			{
				if (no < 1)
					throw new ArgumentException(Properties.Resources.MinCashierNumberLength + " " + (byte)1);
				if (no > 8)
					throw new ArgumentException(Properties.Resources.MaxCashierNumberLength + " " + (byte)8);
				if (string.IsNullOrEmpty(name))
					throw new ArgumentException(Properties.Resources.CashierNameEmpty);
				if (name.Length > 15)
					throw new ArgumentException(string.Format(Properties.Resources.CahierNameLength, 15));
				var pass = BitConverter.GetBytes(password);
				var op = (byte)(no - 1);
				var lN = (byte)name.Length;
				var nameCha = _encoding.GetBytes(name);

				// Command 6 payload: two-byte password, zero-based cashier number, name length,
				// then the encoded name.
				var paramList = new List<byte>();
				paramList.AddRange(pass);
				paramList.Add(op);
				paramList.Add(lN);
				paramList.AddRange(nameCha);

				var packet = new Packet { No = OperationNo, Code = 6, Parameters = paramList.ToArray() };
				SendData(packet, MethodBase.GetCurrentMethod().Name, false);
				BuildFromReceived();
			}
		}

		/// <summary>
		///     Сброс данных кассира по умолчанию
		/// </summary>
		/// <param name="no"></param>
		/// <param name="password"></param>
		public void ResetCashier(byte no, ushort password)
		{
			lock (objectLock)
			{
				if (no < 1)
					throw new ArgumentException(Properties.Resources.MinCashierNumberLength + " " + (byte)1);
				if (no > 8)
					throw new ArgumentException(Properties.Resources.MaxCashierNumberLength + " " + (byte)8);
				var pass = BitConverter.GetBytes(password);
				var op = (byte)(no - 1);
				// A zero name length with no name bytes is sent through the same command 6 as
				// WriteCashier to reset the cashier to defaults.
				var lN = (byte)0x00;

				var paramList = new List<byte>();
				paramList.AddRange(pass);
				paramList.Add(op);
				paramList.Add(lN);

				var packet = new Packet { No = OperationNo, Code = 6, Parameters = paramList.ToArray() };
				SendData(packet, MethodBase.GetCurrentMethod().Name, false);
				BuildFromReceived();
			}
		}
		#endregion Администраторские

		/// <summary>
		///     Печать последней закрытой фискальной квитанции
		/// </summary>
		/// <param name="useCondensedFont">Использовать сжатый шрифт</param>
		public void PrintLastReceiptCopy(bool useCondensedFont)
		{
			lock (objectLock)
			{
				// Packet number 0 is passed to request the last closed fiscal receipt.
				PrintReceiptCopy(0, useCondensedFont);
			}
		}

		/// <summary>
		///     Печать копии фискального чека
		/// </summary>
		/// <param name="packetNo">Номер пакета</param>
		/// <param name="useCondensedFont">Использовать сжатый шрифт</param>
		public void PrintReceiptCopy(uint packetNo, bool useCondensedFont)
		{
			lock (objectLock)
			{
				var packetNoBytes = BitConverter.GetBytes(packetNo);
				// The font byte is 0 for condensed and 0x0A otherwise. It follows the four-byte
				// packet number in the command 30 payload.
				var useCondensedFontByte = useCondensedFont ? (byte)0 : (byte)0x0a;

				var paramList = new List<byte>();
				paramList.AddRange(packetNoBytes);
				paramList.Add(useCondensedFontByte);
				var packet = new Packet { No = OperationNo, Code = 30, Parameters = paramList.ToArray() };
				SendData(packet, MethodBase.GetCurrentMethod().Name, false);
				BuildFromReceived();
			}
		}
	}
}
