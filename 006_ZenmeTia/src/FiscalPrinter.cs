/*
 * Drives a fiscal receipt printer over a serial port as a COM-visible class. Each public operation
 * takes objectLock, builds a Packet with a fresh operation number, a command code and a parameter
 * block, passes it to SendData, then parses or checks the reply through BuildFromReceived or
 * ReceiveData. Connect must run before any command, because it creates and opens _serialPort,
 * configures the one-shot receive timer and reads the initial tax rates; Disconnect closes the
 * port. Text is sent in code page 866, one byte per character, so character counts double as byte
 * counts in length prefixes. The buffered sent and received bytes are attached to each
 * PrinterException built here.
 */
using Microsoft.Extensions.Logging;
using RENLAREX.FiscalPrinter.Standart.Properties;
using ZenmeTia.Domain;
using ZenmeTia.Enums;
using ZenmeTia.Interfaces;
using ZenmeTia.Packets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace ZenmeTia
{
	[ProgId("RENLAREX.FiscalPrinter")]
	[ComVisible(true)]
	[Guid("607EE57D-DC15-456B-892C-2EDC21B1C3B3")]
	[ClassInterface(ClassInterfaceType.None)]
	public partial class FiscalPrinter : IFiscalPrinter_v1
	{
		private PrinterTypes _printerTypes;
		/// <summary>
		/// Every public operation in this file locks this object, so only one command exchange is
		/// on the wire at a time. ReadStatus calls GetMemory while already holding it; this works
		/// because a C# lock is reentrant on the same thread.
		/// </summary>
		private object objectLock = new Object();

		/// <summary>
		/// Backing field of PathFolderForVisualReport.
		/// </summary>
		string pathVisualChecks = string.Empty;
		string lastPathVisualChecks = string.Empty;
		private byte flagDirection;
		private bool _IsConnected;

		private Packet tempPackageToSend;
		private Packet tempPackageToRecived;
		private TaxRates taxRatesPacket;

		bool flagDebugMode = false;

		/// <summary>
		/// Both buffers are passed into every PrinterException raised here, so a caught exception
		/// carries the raw exchange that led to it.
		/// </summary>
		List<byte> bufferSendBytes = new List<byte>();
		List<byte> bufferReciveBytes = new List<byte>();

		/// <summary>
		/// The starting value is random in 0..254, because Random.Next(255) excludes 255.
		/// OperationNo increments it before each use.
		/// </summary>
		byte _operationNo = (byte)(new Random(DateTime.Now.Millisecond).Next(255));

		TaxRates initialTaxRates;

		private Timer timerRecive = new Timer();

		private SerialPort _serialPort;

		readonly Encoding _encoding;

		/// <summary>
		/// Set by TimerRecive_Elapsed when the receive timer fires.
		/// </summary>
		bool flagTimeoutRC;

		/// <summary>
		/// Optional sink for log messages; it is invoked with the null-conditional operator, so
		/// leaving it unset disables logging.
		/// </summary>
		public Action<LogLevel, string> LogMethodHook;

		public FiscalPrinter(string culture = "en-US")
		{
			// Code page 866 is not available by default on .NET Core. Registering the code-pages
			// provider first is required, or GetEncoding(866) would throw.
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			_encoding = Encoding.GetEncoding(866);

			// The culture is applied to the constructing thread only. Calls made from other
			// threads keep their own culture.
			Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(culture);
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
		}

		/// <summary>
		/// Свойство определяет активно ли сейчас соединение с фискальным регистратором
		/// </summary>
		public bool IsConnected
		{
			get
			{
				// True after Connect passes the license check (or after a printer error during the
				// tax-rate read), and false again after Disconnect.
				return _IsConnected;
			}
		}

		/// <summary>
		/// Свойство возвращает установленную скорость обмена
		/// </summary>
		public int GetBaudRate
		{
			get
			{
				// Reads the local port, so it needs Connect first; before that _serialPort is
				// null. ChangeBaudRate does not update this value.
				return _serialPort.BaudRate;
			}
		}

		/// <summary>
		/// Свойство содержит путь к директории, содержашей визуальное отображение чеков
		/// </summary>
		public string PathFolderForVisualReport
		{
			set
			{
				pathVisualChecks = value;
			}
			get
			{
				return pathVisualChecks;
			}
		}

		/// <summary>
		/// Метод задает таймаут ожидания приема данных в миллисекундах
		/// </summary>
		public void SetTimeOut(int timeout)
		{
			// Before Connect the call does nothing. It changes only the port's ReadTimeout, not
			// timerRecive.Interval, which Connect set from its own readTimeout.
			if (_serialPort != null)
			{
				_serialPort.ReadTimeout = timeout;
			}
		}

		private byte OperationNo
		{
			get
			{
				// Pre-increment with byte wrap-around: a stored 254 yields 255, and the next call
				// yields 0. Every packet therefore gets a number different from the one before.
				_operationNo++;
				return _operationNo;
			}
		}

		/// <summary>
		/// Checks port connection with printer. Initialize printer if needed.
		/// Оpen port and configure printer setting.
		/// <para>Метод производит подключение ФР к компьютеру по COM-порту с заданной скорастью обмена.</para>
		///Тайм-аут для ожидания приема информации определяет время в миллесекундах, в течении которого ФР ждет
		///получения данных от компьютера.
		/// </summary>
		/// <param name="portName">COM port name like "COM1".</param>
		/// <param name="baudRate">Baud rate like 2400.</param>
		/// <param name="readTimeout">Timeout to read data from printer.</param>
		/// <param name="debugMode">Save data exchange with printer in log file.</param>
		public void Connect(string portName, int baudRate, int readTimeout = 5000, bool debugMode = false)
		{
			lock (objectLock)
			{
				flagDebugMode = debugMode;

				// A new SerialPort is created on each call. The port must open successfully before
				// anything else, because an Open failure propagates out of Connect.
				_serialPort = new SerialPort(portName, baudRate);
				_serialPort.ReadTimeout = readTimeout;
				_serialPort.Open();

				// AutoReset false makes the timer fire at most once per start, with Interval equal
				// to the read timeout.
				timerRecive.AutoReset = false;
				timerRecive.Elapsed += TimerRecive_Elapsed;
				timerRecive.Interval = readTimeout;

				try
				{
					// Reading the tax rates is the first real exchange with the device. The result
					// is kept in InitialTaxRates.
					InitialTaxRates = ReadTaxRates();
				}
				catch (PrinterException px)
				{
					// If the read failed but taxRatesPacket already holds rates, those are used as
					// the initial rates instead.
					if (taxRatesPacket != null)
					{
						InitialTaxRates = taxRatesPacket;
					}


					// A PrinterException carrying a device error code proves the printer answered,
					// so the connection is marked active even though the read failed.
					if (px.PrinterErrors != PrinterErrors.None)
					{
						_IsConnected = true;
					}
				}
				catch (Exception)
				{
					if (taxRatesPacket != null)
					{
						InitialTaxRates = taxRatesPacket;
					}
				}

				try
				{
					string error;
					// The license check runs after the tax-rate read. On failure the port is
					// closed before the exception is raised; success marks the connection active.
					if (!CheckLic(out error))
					{
						_serialPort.Close();
						throw new Exception($"Error check licence for serial: {error}");
					}

					_IsConnected = true;
				}
				catch (Exception px)
				{
					PrinterException printerException = new PrinterException(px.Message, bufferSendBytes, bufferReciveBytes);
					printerException.ErrorCode = -1;
				}
			}
		}

		private void TimerRecive_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Records the timeout and logs a warning. Stop keeps the one-shot timer idle until it
			// is started again.
			flagTimeoutRC = true;
			LogMethodHook?.Invoke(LogLevel.Warning, "Timeout read serial port:");
			timerRecive.Stop();
		}

		/// <summary>
		/// Reads a block from device memory with command 0x1C. The 4 parameter bytes are the
		/// address in BitConverter byte order (low byte first on little-endian hosts), then the
		/// page, then the block size. The reply's Data is returned as is.
		/// </summary>
		private byte[] GetMemory(Int16 Address, byte Page, byte BlockSize)
		{
			lock (objectLock)
			{
				List<byte> massive = new List<byte>();

				byte[] arrayMas = BitConverter.GetBytes(Address);
				massive.AddRange(arrayMas);
				massive.Add(Page);
				massive.Add(BlockSize);

				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x1C,
					Parameters = massive.ToArray()
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, true);
				return BuildFromReceived().Data;
			}
		}


		/// <summary>
		/// Метод предназначен для отключения текущего COM-порта.
		/// </summary>
		public void Disconnect()
		{
			lock (objectLock)
			{
				_IsConnected = false;
				_serialPort.Close();
				_serialPort.Dispose();
			}
		}

		/// <summary>
		/// Метод возвращает значения полей структуры TStatus, которая содержит в себе информацию о состоянии регистратора
		/// </summary>
		/// <returns>Структура PrinterStatus, содержащая в себе состояние регистратора</returns>
		public PrinterStatus ReadStatus()
		{
			lock (objectLock)
			{
			// Command 0x00 with no parameters returns the full status block parsed below.
			Packet packageToSend = new Packet
			{
				No = OperationNo,
				Code = 0x00,
				Parameters = new byte[] { }
			};

			SendData(packageToSend, MethodBase.GetCurrentMethod().Name, true);

			Packet packet = new Packet();

			try
			{
				packet = BuildFromReceived();
			}
			catch (PrinterException p)
			{
				// When the device reports CommandDisabledUntilZreport, the packet held in
				// tempPackageToRecived is parsed instead of failing. Any other device error is
				// rethrown unchanged.
				if (p.PrinterErrors == PrinterErrors.CommandDisabledUntilZreport)
				{
					packet = tempPackageToRecived;
				}
				else
				{
					throw;
				}
			}

			try
			{
				// BitArray numbers bits from the least significant bit of the first byte. Indices
				// 0–7 are byte 0 and 8–15 are byte 1, so status[8] is bit 0 of Data[1]. Some flags
				// are inverted (!status[...]) when mapped.
				BitArray status = new BitArray(new byte[] { packet.Data[0], packet.Data[1] });
				// Fixed layout: bytes 0–1 are flags, 2–20 the 19-character serial number, 21–23
				// the date, 24–25 hours and minutes, and 26–35 the 10-character registration
				// number.
				DateTime tempDate = ConvertBytesToDate(packet.Data.Skip(21).Take(3).ToArray());
				TimeSpan tempTime = ConvertBytesToTime(packet.Data.Skip(24).Take(2).ToArray());

				PrinterStatus ps = new PrinterStatus
				{
					AreFeesEnabled = status[0],
					IsPaymentModeEnabled = status[1],
					IsCashDrawerOpen = !status[2],
					ReceiptType = status[3] ? Resources.Return : Resources.Sale,
					VatRateType = status[4] ? Resources.VatRateAdd : Resources.VatRateIncluded,
					IsShiftOpen = status[5],
					IsReceiptOpen = status[6],
					IsCustomerDisplayShowingReceiptAmount = !status[7],
					IsFontBUsed = status[8],
					IsPrintLogoEnabled = status[9],
					IsPaperCutEnabled = !status[10],
					IsServiceReceiptModeEnabled = status[11],
					IsFiscalized = status[12],
					DidLastCommandFail = status[13],
					IsOnlineModeEnabled = status[14],
					SerialNo = _encoding.GetString((packet.Data.Skip(2).Take(19)).ToArray()),
				};

				// Registration date and number are meaningful only on a fiscalized device.
				// Otherwise they are reported as DateTime.MinValue and an empty string.
				if (ps.IsFiscalized)
				{
					ps.RegistrationDateTime = new DateTime(tempDate.Year, tempDate.Month, tempDate.Day, tempTime.Hours, tempTime.Minutes, 0);
					ps.RegistrationNo = _encoding.GetString((packet.Data.Skip(26).Take(10)).ToArray());
				}
				else
				{
					ps.RegistrationDateTime = DateTime.MinValue;
					ps.RegistrationNo = string.Empty;
				}

				// From byte 36 onward there are four length-prefixed strings in a row. Example:
				// lengths 5, 4, 0 and 13 place attribute 1 at 37–41, its successor's length at 42,
				// attribute 2 at 43–46, the third length at 47, the fiscal-number length at 48 and
				// the fiscal number at 49–61.
				byte countChars = packet.Data[36];
				string fiscalAttribute1 = _encoding.GetString((packet.Data.Skip(37).Take(countChars)).ToArray());
				byte countChars2 = packet.Data[37 + countChars];
				string fiscalAttribute2 = _encoding.GetString((packet.Data.Skip(38 + countChars).Take(countChars2)).ToArray());
				byte countChars3 = packet.Data[38 + countChars + countChars2];
				string fiscalAttribute3 = _encoding.GetString((packet.Data.Skip(39 + countChars + countChars2).Take(countChars3)).ToArray());

				byte countChars4 = packet.Data[39 + countChars + countChars2 + countChars3];
				string fiscalNo = _encoding.GetString((packet.Data.Skip(40 + countChars + countChars2 + countChars3).Take(countChars4)).ToArray());

				ps.FiscalAttribute1 = fiscalAttribute1;
				ps.FiscalAttribute2 = fiscalAttribute2;
				ps.FiscalAttribute3 = fiscalAttribute3;
				ps.FiscalNo = fiscalNo;

				// The five version bytes follow the last string. With the example lengths this is
				// 40+5+4+0+13 = 62.
				int startByte = 40 + countChars + countChars2 + countChars3 + countChars4;
				byte[] versionParts = (packet.Data.Skip(startByte).Take(5)).ToArray();

				byte[] v = new byte[1];
				try
				{
					// The minor version part is the first byte read from memory address 0x61FC,
					// page 0x10. If that read fails, 0 is used, so a memory error never fails the
					// whole status read.
					v = GetMemory(0x61FC, 0x10, 0x01);
				}
				catch //непонятно зачем данные с адреса 0x61FC
				{
					v = new byte[] { 0x00 };
				}
				if ((versionParts == null) && (versionParts.Length == 0))
				{
					versionParts = new byte[] { 0x00 };
				}

				string dd = _encoding.GetString(versionParts);
				string ss = ((byte)v[0]).ToString();
				// The version is the five-byte text plus "." plus the memory byte in decimal. For
				// example, a memory byte 7 gives a string ending in ".7".
				ps.Version = dd + "." + ss;

				return ps;
			}
			catch (Exception e)
			{
				// Any parsing error, including an index past the end of a short reply, is wrapped
				// into a PrinterException with ErrorCode -1. The message and stack trace are kept
				// in its text.
				throw new PrinterException($"{e.Message}{Environment.NewLine}{e.StackTrace}", bufferSendBytes, bufferReciveBytes)
				{
					ErrorCode = -1
				};
			}
			}
		}

		/// <summary>
		/// Метод возвращает значения полей структуры TShortStatus, которая содержит в себе краткую информацию о состоянии регистратора
		/// </summary>
		/// <returns>Структура PrinterStatus, содержащая в себе состояние регистратора</returns>
		public PrinterStatus ReadStatusShort()
		{
			lock (objectLock)
			{
				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x00,
					Parameters = new byte[] { }
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, true);
				try
				{
					Packet packet = new Packet();

					try
					{
						packet = BuildFromReceived();
					}
					catch (PrinterException p)
					{
						// Unlike ReadStatus, this tolerates PrinterNotReady and then parses the
						// packet held in tempPackageToRecived.
						if (p.PrinterErrors == PrinterErrors.PrinterNotReady)
						{
							packet = tempPackageToRecived;
						}
						else
						{
							throw;
						}
					}

					// Only the first 21 bytes are used: the flag word and the serial number. The
					// date, registration and version fields stay unset.
					BitArray status = new BitArray(new byte[] { packet.Data[0], packet.Data[1] });
					return new PrinterStatus
					{
						AreFeesEnabled = status[0],
						IsPaymentModeEnabled = status[1],
						IsCashDrawerOpen = !status[2],
						ReceiptType = status[3] ? Resources.Return : Resources.Sale,
						VatRateType = status[4] ? Resources.VatRateAdd : Resources.VatRateIncluded,
						IsShiftOpen = status[5],
						IsReceiptOpen = status[6],
						IsCustomerDisplayShowingReceiptAmount = !status[7],
						IsFontBUsed = status[8],
						IsPrintLogoEnabled = status[9],
						IsPaperCutEnabled = !status[10],
						IsServiceReceiptModeEnabled = status[11],
						IsFiscalized = status[12],
						DidLastCommandFail = status[13],
						IsOnlineModeEnabled = status[14],
						SerialNo = _encoding.GetString((packet.Data.Skip(2).Take(19)).ToArray()),
					};
				}
				catch (Exception e)
				{
					throw new PrinterException($"{e.Message}{Environment.NewLine}{e.StackTrace}", bufferSendBytes, bufferReciveBytes)
					{
						ErrorCode = -1
					};
				}
			}
		}

		/// <summary>
		/// Метод возвращает текущую дату в ФР
		/// </summary>
		/// <returns>Структура TDate возвращает текущую дату в ФР</returns>
		public DateTime ReadDate()
		{
			lock (objectLock)
			{
				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x01,
					Parameters = new byte[] { }
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, true);

				Packet packet = BuildFromReceived();

				// The whole reply payload goes to ConvertBytesToDate. ReadStatus gives the same
				// converter a 3-byte slice.
				return ConvertBytesToDate(packet.Data);
			}
		}

		/// <summary>
		/// Метод устанавливает новую дату
		/// </summary>
		/// <param name="date">новая дата в формате Date()</param>
		public void WriteDate(DateTime date)
		{
			lock (objectLock)
			{
				// The accepted range is 2002-01-01 through 2099-12-31 at midnight. A value on the
				// last day with a nonzero time is greater than dt2 and is rejected.
				DateTime dt1 = new DateTime(2002, 01, 01);
				DateTime dt2 = new DateTime(2099, 12, 31);

				if (date < dt1)
				{
					throw new ArgumentException(Resources.MinDate);
				}
				if (date > dt2)
				{
					throw new ArgumentException(Resources.MaxDate);
				}

				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x02,
					Parameters = ConvertDateToBytes(date)
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, false);

				BuildFromReceived();
			}
		}

		/// <summary>
		/// Метод возвращает текущее время в ФР
		/// </summary>
		/// <returns>Структура TTime возвращает время в ФР</returns>
		public TimeSpan ReadTime()
		{
			lock (objectLock)
			{
				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x03,
					Parameters = new byte[] { }
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, true);
				Packet packet = BuildFromReceived();

				return ConvertBytesToTime(packet.Data);
			}
		}

		/// <summary>
		/// Метод устанавливает новое время
		/// </summary>
		/// <param name="time">новое время в формате Time()</param>
		public void WriteTime(TimeSpan time)
		{
			lock (objectLock)
			{
				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x04,
					Parameters = new byte[] {
					byte.Parse(time.Hours.ToString(CultureInfo.InvariantCulture), System.Globalization.NumberStyles.HexNumber),
					byte.Parse(time.Minutes.ToString(CultureInfo.InvariantCulture), System.Globalization.NumberStyles.HexNumber),
					byte.Parse(time.Seconds.ToString(CultureInfo.InvariantCulture), System.Globalization.NumberStyles.HexNumber)
				}
				};
				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, false);
				BuildFromReceived();
			}
		}

		/// <summary>
		/// Метод загружает графический логотип в память аппарата из исходных данных в формате BMP.
		/// </summary>
		/// <param name="programmingPassword">Пароль программирования.</param>
		/// <param name="bmpBytes">Байтовый массив, содержащий исходные данные.</param>
		/// <param name="invertLogo">Инвертиовать изображение.</param>
		public void WriteLogo(ushort programmingPassword, byte[] bmpBytes, bool invertLogo)
		{
			lock (objectLock)
			{
				int width;
				int heigth;

				// The image is decoded only to read its size. The bitmap is disposed before the
				// checks, and the original bytes are converted again below.
				using (var ms = new MemoryStream(bmpBytes))
				using (Bitmap image = new Bitmap(ms))
				{
					width = image.Width;
					heigth = image.Height;
				}

				if (width > 624 || heigth > 1050)
				{
					throw new ArgumentException(Resources.LogoSize);
				}

				// A width that is a multiple of 8 lets each row of one-bit pixels fill whole
				// bytes.
				if (width % 8 != 0)
				{
					throw new ArgumentException(Resources.LogoWidth);
				}

				// The image is converted to a one-bit form and split into chunks; each chunk is
				// sent separately after the header packet.
				byte[] oneBitBtyes = ConvertLogoFromBmpToRENLAREX100F(bmpBytes, width, invertLogo);
				List<byte[]> graphicBoardBonds = SplitLogoToPackets64(oneBitBtyes);

				const byte LOGO_USAGE = 0x01;//1 - прикл.лого 0 - заставка
				List<byte> paramForPacket = new List<byte>();
				// Header parameters: 2-byte password, 1 usage byte, then the low 2 bytes of width
				// and of height. The size limits above guarantee both fit.
				paramForPacket.AddRange(BitConverter.GetBytes(programmingPassword));
				paramForPacket.Add(LOGO_USAGE);
				paramForPacket.AddRange((BitConverter.GetBytes(width)).Take(2).ToArray());
				paramForPacket.AddRange((BitConverter.GetBytes(heigth)).Take(2).ToArray());

				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x2D,//45
					Parameters = paramForPacket.ToArray()
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, false);

				int i = 0;
				// Each chunk is preceded by a ReceiveLogoData call, and a non-null result ends the
				// transfer early. With 3 chunks the order is receive, send 0, receive, send 1,
				// receive, send 2.
				for (; i < graphicBoardBonds.Count; i++)
				{
					if (ReceiveLogoData() != null)
						break;

					SendLogoData(graphicBoardBonds[i]);
				}

				// Only when every chunk was sent is one more reply read, so the device's final
				// answer is consumed.
				if (i >= graphicBoardBonds.Count)
					ReceiveLogoData();
			}
		}

		/// <summary>
		/// Метод печатает QR-код на ленте
		/// </summary>
		public void PrintQrCode(string qrCode)
		{
			lock (objectLock)
			{
				if (string.IsNullOrEmpty(qrCode))
				{
					throw new ArgumentException(Resources.QREmpty);
				}

				// Accepted length is 8 to 512 characters. Code page 866 uses one byte per
				// character, so the 2-byte length prefix equals the byte count that follows.
				if (qrCode.Length < 8)
				{
					throw new ArgumentException(Resources.QRLength1);
				}

				if (qrCode.Length > 512)
				{
					throw new ArgumentException(Resources.QRLength2);
				}

				// The low 2 bytes of the Int32 length. For example, 300 gives 2C 01.
				byte[] qrLength = BitConverter.GetBytes(qrCode.Length).Take(2).ToArray();

				List<byte> paramForPackage = new List<byte>();
				paramForPackage.AddRange(qrLength);
				paramForPackage.AddRange(_encoding.GetBytes(qrCode));

				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x37,
					Parameters = paramForPackage.ToArray()
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, false);
				BuildFromReceived();
			}
		}

		/// <summary>
		/// Метод печатает Х-отчет
		/// <para><see cref="PrintZReport"/></para>
		/// </summary>
		/// <param name="reportPassword">Пароль отчета</param>
		public void PrintXReport(UInt16 reportPassword)
		{
			lock (objectLock)
			{
				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x09,
					Parameters = BitConverter.GetBytes(reportPassword)
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, true);
				BuildFromReceived();
			}
		}

		/// <summary>
		/// Метод печатает Z-отчет
		/// <para><see cref="PrintXReport"/></para>
		/// </summary>
		/// <param name="reportPassword">Пароль отчета</param>
		public void PrintZReport(UInt16 reportPassword)
		{
			lock (objectLock)
			{
				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x0D,
					Parameters = BitConverter.GetBytes(reportPassword)
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, true);

				BuildFromReceived();
			}
		}

		/// <summary>
		/// Метод устанавливает ширину печатной информации
		/// </summary>
		/// <param name="length">Ширина строки документа</param>
		public void SetPaperWidth(UInt16 length)
		{
			lock (objectLock)
			{
				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x33,
					Parameters = BitConverter.GetBytes(length)
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, true);
				BuildFromReceived();
			}
		}

		/// <summary>
		/// Метод печатает текущую версию ФР
		/// </summary>
		public void PrintVersion()
		{
			lock (objectLock)
			{
				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x20,
					Parameters = new byte[] { }
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, true);

				BuildFromReceived();
			}
		}

		/// <summary>
		/// Sends command 0x34 with the password and a mode byte (0 when isNormal, else 1). The
		/// reply is read as a raw 2-byte code instead of through BuildFromReceived.
		/// </summary>
		public void Personalize(ushort programmingPassword, bool isNormal)
		{
			lock (objectLock)
			{
				List<byte> paramForPackage = new List<byte>();
				paramForPackage.AddRange(BitConverter.GetBytes(programmingPassword));
				paramForPackage.Add((isNormal == true) ? (byte)0 : (byte)1);

				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x34,
					Parameters = paramForPackage.ToArray()
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, false);
				int iCode = BitConverter.ToInt16((ReceiveData(2, false)).Data, 0);
				// A nonzero code becomes an Exception whose text is the number followed by the
				// message from GetErroMessageFromPersonalization.
				if (iCode != 0)
				{
					throw new Exception(iCode.ToString() + " " + GetErroMessageFromPersonalization(iCode));
				}
			}
		}

		/// <summary>
		/// Загрузка ФР регистрационного номера в ФР
		/// </summary>
		/// <param name="programmingPassword">Пароль инспектора для программирования ИНН</param>
		/// <param name="registrationNo">Регистрационный номер</param>
		/// <param name="registrationKey">Регистрационный ключ</param>
		/// <param name="currentInspectorPassword">Текущий инспекторский пароль</param>
		/// <param name="newInspectorPassword">Инспекторский пароль</param>
		/// <param name="textBoxRegistrationNo">Регистрационный номер придприятия</param>
		public void WriteRegistrationNo(ushort programmingPassword, string registrationNo, string registrationKey, string currentInspectorPassword, string newInspectorPassword, string textBoxRegistrationNo)
		{
			lock (objectLock)
			{
				// The registration number must be 10, 11 or 12 characters long, and both inspector
				// passwords exactly 6.
				if (registrationNo == null || (registrationNo.Length != 12 && registrationNo.Length != 10 && registrationNo.Length != 11))
				{
					throw new ArgumentException(Resources.RegistrationNoLength);
				}

				if (currentInspectorPassword == null || currentInspectorPassword.Length != 6)
				{
					throw new ArgumentException(Resources.PasswordCurrentLength);
				}

				if (newInspectorPassword == null || newInspectorPassword.Length != 6)
				{
					throw new ArgumentException(Resources.PasswordNewLength);
				}

				List<byte> parametersList = new List<byte>();
				parametersList.AddRange(BitConverter.GetBytes(programmingPassword));

				// textBoxRegistrationNo and the two passwords are written without length prefixes,
				// so the device locates them by position. registrationNo and registrationKey
				// follow with a one-byte length each.
				parametersList.AddRange(_encoding.GetBytes(textBoxRegistrationNo));
				parametersList.AddRange(_encoding.GetBytes(currentInspectorPassword));
				parametersList.AddRange(_encoding.GetBytes(newInspectorPassword));

				// The length byte is the low byte of the Int32 length. For example, a 12-character
				// number gives 0x0C.
				parametersList.Add(BitConverter.GetBytes(registrationNo.Length)[0]);
				parametersList.AddRange(_encoding.GetBytes(registrationNo));

				parametersList.Add(BitConverter.GetBytes(registrationKey.Length)[0]);
				parametersList.AddRange(_encoding.GetBytes(registrationKey));

				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x15,
					Parameters = parametersList.ToArray()
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, true);

				BuildFromReceived();
			}
		}

		/// <summary>
		/// Регистрация фискального номера аппарата.
		/// </summary>
		/// <param name="programmingPassword">Пароль программирования</param>
		/// <param name="fiscalNo">Фискальный номер</param>
		/// <param name="fiscalAttribute1">Первый реквизит плательщика</param>
		/// <param name="fiscalAttribute2">Второй реквизит плательщика</param>
		/// <param name="fiscalAttribute3">Третий реквизит плательщика	</param>
		public void WriteFiscalNo(ushort programmingPassword, string fiscalNo, string fiscalAttribute1, string fiscalAttribute2, string fiscalAttribute3)
		{
			lock (objectLock)
			{
				if (fiscalNo == null || fiscalNo.Length != 13)
				{
					throw new ArgumentException(Resources.FiscalNumberLength);
				}

				// A null attribute is sent as an empty string, which gives a length byte of 0 and
				// no text.
				string fa1 = fiscalAttribute1 ?? string.Empty;
				string fa2 = fiscalAttribute2 ?? string.Empty;
				string fa3 = fiscalAttribute3 ?? string.Empty;

				if (fa1.Length > 30)
				{
					throw new ArgumentException(Resources.FirstLineTaxPayer);
				}

				if (fa2.Length > 30)
				{
					throw new ArgumentException(Resources.SecondLineTaxPayer);
				}

				if (fa3.Length > 30)
				{
					throw new ArgumentException(Resources.ThirdLineTaxPayer);
				}

				// Parameter order: 2-byte password, then attributes 1, 2 and 3, then the fiscal
				// number, each with a one-byte length. This is the same length-prefixed order
				// ReadStatus parses.
				List<byte> paramsList = new List<byte>();

				paramsList.AddRange(BitConverter.GetBytes(programmingPassword));

				paramsList.Add(BitConverter.GetBytes(fa1.Length)[0]);
				paramsList.AddRange(_encoding.GetBytes(fa1));

				paramsList.Add(BitConverter.GetBytes(fa2.Length)[0]);
				paramsList.AddRange(_encoding.GetBytes(fa2));

				paramsList.Add(BitConverter.GetBytes(fa3.Length)[0]);
				paramsList.AddRange(_encoding.GetBytes(fa3));

				paramsList.Add(BitConverter.GetBytes(fiscalNo.Length)[0]);
				paramsList.AddRange(_encoding.GetBytes(fiscalNo));

				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x16,
					Parameters = paramsList.ToArray()
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, true);
				BuildFromReceived();
			}
		}

		/// <summary>
		/// Метод изменяет значение скорости обмена ФР
		/// </summary>
		/// <param name="baudRate">Значение новой скорости обмена</param>
		public void ChangeBaudRate(int baudRate)
		{
			lock (objectLock)
			{
				byte param = 0;
				// Only four rates are accepted, and they are encoded as 0–3. Only the device is
				// told; the local _serialPort keeps its current BaudRate.
				switch (baudRate)
				{
					case 9600: param = 0x00; break;
					case 19200: param = 0x01; break;
					case 38400: param = 0x02; break;
					case 115200: param = 0x03; break;
					default: throw new ArgumentException(Resources.BadRateValue);
				}

				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x26,
					Parameters = new byte[] { param }
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, true);

				BuildFromReceived();
			}
		}

		/// <summary>
		/// Метод печатает сменный отчет по всем номерам товаров
		/// </summary>
		/// <param name="reportPassword">Пароль</param>
		public void PrintArticleReport(UInt16 reportPassword)
		{
			lock (objectLock)
			{
				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x0A,
					Parameters = BitConverter.GetBytes(reportPassword)
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, true);

				BuildFromReceived();
			}
		}

		/// <summary>
		/// Печать сменного отчета по кодам с входящими в диапазон "от"-"до" включительно
		/// </summary>
		public void PrintArticleReport(UInt16 reportPassword, UInt64 startCode, UInt64 endCode)
		{
			lock (objectLock)
			{
				// 281474976710655 is 2^48 − 1, the largest value that fits in the 6 bytes sent per
				// code.
				if (startCode > 281474976710655)
				{
					throw new ArgumentException($"{Resources.InitialCodeArticle} {281474976710655}");
				}


				if (endCode > 281474976710655)
				{
					throw new ArgumentException($"{Resources.FinalCodeArticle} {281474976710655}");
				}

				List<byte> paramList = new List<byte>();
				paramList.AddRange(BitConverter.GetBytes(reportPassword));

				// Codes are sent only when both are nonzero, as the low 6 bytes of each. For
				// example, startCode 1 gives 01 00 00 00 00 00. Otherwise only the password is
				// sent, giving the same packet as the single-argument overload.
				if (startCode != 0 && endCode != 0)
				{
					paramList.AddRange(BitConverter.GetBytes(startCode).Take(6));
					paramList.AddRange(BitConverter.GetBytes(endCode).Take(6));
				}

				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x0A,
					Parameters = paramList.ToArray()
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, true);

				BuildFromReceived();
			}
		}

		/// <summary>
		/// Печать строки сервисного сообщения, которая может быть напечатана в сервисном чеке и в Z–отчете.
		/// </summary>
		/// <param name="text">Строка сообщения</param>
		public void PrintServiceReportLine(string text)
		{
			lock (objectLock)
			{
				if (string.IsNullOrEmpty(text))
				{
					throw new ArgumentException(Resources.LineEmpty);
				}

				// The 254-character limit keeps the length within one prefix byte. Code page 866
				// makes that count equal to the encoded byte count.
				if (text.Length > 254)
				{
					throw new ArgumentException(Resources.ServiceReportLineLength);
				}

				List<byte> paramForPackage = new List<byte>();
				paramForPackage.Add((byte)text.Length);
				paramForPackage.AddRange(_encoding.GetBytes(text));

				Packet packageToSend = new Packet
				{
					No = OperationNo,
					Code = 0x28,
					Parameters = paramForPackage.ToArray()
				};

				SendData(packageToSend, MethodBase.GetCurrentMethod().Name, true);

				BuildFromReceived();
			}
		}
	}
}
