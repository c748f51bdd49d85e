using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using FiscalPrinterStandIn;
using ZenmeTia.Domain;
using ZenmeTia.Enums;
using ZenmeTia.Packets;
using Xunit;

namespace ZenmeTia.Tests
{
    public class FiscalPrinterTests
    {
        [Fact]
        public void Connect_ReadsTaxRatesThenRefusesWithoutLicence()
        {
            SerialShim.Install();
            using (var device = new PrinterDevice())
            {
                var printer = new FiscalPrinter("en-US");
                printer.Connect(device.PortName, 9600, 3000);

                Assert.False(printer.IsConnected);
                Assert.Equal(1, device.FramesReceived);
                Assert.False(PrinterSession.PortOf(printer).IsOpen);
            }
        }

        [Fact]
        public void Status_DateAndTime()
        {
            using (var session = new PrinterSession())
            {
                var printer = session.Printer;
                printer.WriteDate(new DateTime(2030, 5, 17));
                printer.WriteTime(new TimeSpan(23, 45, 10));

                Assert.Equal(new DateTime(2030, 5, 17), printer.ReadDate());
                var time = printer.ReadTime();
                Assert.Equal(23, time.Hours);
                Assert.Equal(45, time.Minutes);
                var status = printer.ReadStatus();
                Assert.Equal("ZT00000000000000001", status.SerialNo);
                Assert.Equal("V1.02.7", status.Version);
                Assert.False(status.IsReceiptOpen);
                Assert.Equal(PaperStatus.None, printer.ReadPaperStatus().status);
            }
        }

        [Fact]
        public void Programming_FiscalNumberTaxRatesProductsAndLines()
        {
            using (var session = new PrinterSession())
            {
                var printer = session.Printer;
                printer.WriteFiscalNo(0, "1234567890123", "SHOP", "", "CITY");
                printer.WriteTaxRates(0, new TaxRates { GroupA = 19, GroupB = 9, GroupC = 5, IsTaxRateIncluded = true });
                printer.WriteProduct(0, new Product { Code = 77, Name = "APPLES", Price = 4.25m, TaxRateGroup = TaxRateGroup.B, QuantityDecimalPlacesCount = 3 });
                printer.WriteProductFuel(0, new Product { Code = 3, Name = "DIESEL", TaxRateGroup = TaxRateGroup.A, FuelMeasure = FuelMeasure.Liter });
                printer.WriteAdvertisingLine(2, "WELCOME", true, false);
                printer.WritePaymentTypeName(4, "VOUCHER");
                printer.WriteCashier(2, 0, "ANNA");

                var status = printer.ReadStatus();
                Assert.True(status.IsFiscalized);
                Assert.Equal("1234567890123", status.FiscalNo);
                Assert.Equal("CITY", status.FiscalAttribute3);
                var rates = printer.ReadTaxRates();
                Assert.Equal(new[] { 19m, 9m, 5m }, new[] { rates.GroupA, rates.GroupB, rates.GroupC });
                Assert.True(rates.IsTaxRateIncluded);
                var product = printer.ReadProduct(77);
                Assert.Equal("APPLES", product.Name);
                Assert.Equal(4.25m, product.Price);
                Assert.Equal(TaxRateGroup.B, product.TaxRateGroup);
                var fuel = printer.ReadProductFuel(3);
                Assert.Equal("DIESEL", fuel.Name);
                Assert.Equal(FuelMeasure.Liter, fuel.FuelMeasure);
                Assert.Equal("WELCOME", printer.ReadAdvertisingLine(2));
                Assert.Equal("VOUCHER", printer.ReadPaymentTypeName(4));
            }
        }

        [Fact]
        public void Programming_LogoIsUploadedInChunks()
        {
            using (var session = new PrinterSession())
            using (var bitmap = new Bitmap(16, 40, PixelFormat.Format1bppIndexed))
            using (var bmp = new MemoryStream())
            {
                bitmap.Save(bmp, ImageFormat.Bmp);
                session.Printer.WriteLogo(0, bmp.ToArray(), false);
                session.Printer.EnableLogoPrinting(0);

                // 16 x 40 pixels at one bit each: 80 bytes, sent as chunks of 64 and 16.
                Assert.Equal(80, session.Device.Logo.Count);
                Assert.True(session.Printer.ReadStatus().IsPrintLogoEnabled);
            }
        }

        [Fact]
        public void Receipt_SaleDiscountCommentCodesPaymentAndCopy()
        {
            using (var session = new PrinterSession())
            {
                var printer = session.Printer;
                var milk = printer.Sale(1001, TaxRateGroup.A, false, "MILK", 2m, 12.50m, false);
                printer.Sale(1002, TaxRateGroup.B, false, "BREAD", 1m, 3.00m, true);
                var discount = printer.Discount(DiscountType.PercentForReceipt, 10m, "PROMO", true);
                printer.Comment("THANK YOU");
                printer.WriteBarcodeEan13("4006381333931");
                printer.WriteBarcodeCode128("12345", Code128Types.C);
                printer.PrintQrCode("https://example.test/r/1");
                var report = printer.ReadReceiptReport();
                var payment = printer.Payment(PaymentType.NUMERAR, 30m, false, true);
                printer.PrintLastReceiptCopy(false);

                Assert.Equal(25m, milk.ReceiptAmount);
                Assert.Equal(-2.80m, discount.ProductAmount);
                Assert.Equal(25.20m, discount.ReceiptAmount);
                Assert.Equal(new[] { 25m, 3m }, report.SaleAmountByTaxRateGroups.Take(2));
                Assert.True(payment.IsRest);
                Assert.Equal(4.80m, payment.Amount);
                Assert.Equal(1, payment.ReceiptNumber);
                Assert.Equal(1, payment.PaketNumber);
                Assert.False(session.Device.IsReceiptOpen);
                Assert.Equal(2520, session.Device.CashCoins);
                Assert.Contains("QR https://example.test/r/1", session.Device.Journal);
                Assert.Contains("COPY OF PACKET 1", session.Device.Journal);
            }
        }

        [Fact]
        public void Receipt_FuelSaleByQuantityAndBySum()
        {
            using (var session = new PrinterSession())
            {
                var printer = session.Printer;
                printer.WriteProductFuel(0, new Product { Code = 3, Name = "DIESEL", TaxRateGroup = TaxRateGroup.A });
                var byQuantity = printer.SaleFuel(3, TaxRateGroup.A, true, null, 10m, 2.50m);
                var bySum = printer.SaleFuelBySum(3, TaxRateGroup.A, true, null, 5m, 2.50m);

                Assert.Equal(25m, byQuantity.ProductAmount);
                Assert.Equal(5m, bySum.ProductAmount);
                Assert.Equal(30m, bySum.ReceiptAmount);
            }
        }

        [Fact]
        public void CashDrawer_AddGiveReadAndOpen()
        {
            using (var session = new PrinterSession())
            {
                var printer = session.Printer;
                Assert.Equal(10000, printer.AddMoneyToCashDrawer(100m));
                Assert.Equal(7550, printer.GiveMoneyFromCashDrawer(24.50m));
                Assert.Equal(75.50m, printer.ReadCashDrawerAmount());
                printer.OpenCashDrawer();

                Assert.True(printer.ReadStatusShort().IsCashDrawerOpen);
                var refused = Assert.Throws<PrinterException>(() => printer.GiveMoneyFromCashDrawer(80m));
                Assert.Equal(0x23, refused.ErrorCode);
            }
        }

        [Fact]
        public void Reports_XZPeriodicDayAndServiceReceipt()
        {
            using (var session = new PrinterSession())
            {
                var printer = session.Printer;
                printer.PrintServiceReportLine("SERVICE CHECK");
                printer.PrintServiceReportBarcode("123456");
                printer.CloseServiceReport();
                printer.Sale(1, TaxRateGroup.A, false, "TEA", 1m, 10m, false);
                printer.Payment(PaymentType.CARD, 10m, false, true);
                printer.PrintXReport(0);
                var before = printer.ReadDayReport();
                printer.PrintZReport(0);
                printer.PrintPeriodicReportByNumbers(0, 1, 1);
                printer.PrintShortPeriodicReport(0, DateTime.Today.AddDays(-1), DateTime.Today);
                var after = printer.ReadDayReport(true);

                Assert.Equal(1, before.SaleCount);
                Assert.Equal(10m, before.SaleByTaxRateGroupCount[0]);
                Assert.Equal(10m, before.SaleByPaymentTypeCount[0]);
                Assert.Equal(1.67m, before.TaxByTaxRateGroupAmount[0]);
                Assert.Equal(0, before.ZReportNo);
                Assert.Equal(1, after.ZReportNo);
                Assert.Equal(0, after.SaleCount);
                Assert.Equal(DateTime.Today, after.XReportLastDate.Date);
                Assert.Contains("BARCODE 123456", session.Device.Journal);
                Assert.Equal(1, printer.GetLastZReport());
            }
        }

        [Fact]
        public void CustomerDisplayAndRsPort()
        {
            using (var session = new PrinterSession())
            {
                var printer = session.Printer;
                printer.ChangeCustomerDisplayProtocol(CustomerDisplayProtocol.Epson);
                printer.WriteLineToCustomerDisplay(2, "TOTAL 12.00");
                printer.WriteDataToSerialPort(new byte[] { 0x1B, 0x40, 0x10 });
                printer.SendRS(2, new byte[] { 0x41, 0x42 });

                Assert.Equal("TOTAL 12.00", session.Device.CustomerDisplay[1]);
                Assert.Equal(new byte[] { 0x1B, 0x40, 0x10 }, session.Device.RsPortData[0]);
                Assert.Equal(new byte[] { 0x41, 0x42 }, session.Device.RsPortData[1]);
            }
        }

        [Fact]
        public void DeviceCommands_ContrastEnergySaveFontAndFirmware()
        {
            using (var session = new PrinterSession())
            {
                var printer = session.Printer;
                printer.SetContrast(7);
                printer.SetEnergySave(300);
                printer.LoadFont(0, 1, 0x41, 0x42, new byte[] { 1, 2, 3 });
                printer.StartUpdateFirmware();

                Assert.Equal(7, session.Device.Contrast);
                Assert.Equal(300, session.Device.EnergySave);
                Assert.Equal(new byte[] { 1, 2, 3 }, session.Device.Font);
                Assert.True(session.Device.FirmwareUpdateStarted);
            }
        }

        [Fact]
        public void Modem_ConfigurationStatusAndLogs()
        {
            using (var session = new PrinterSession())
            {
                var printer = session.Printer;
                printer.WriteModemConfig(0, new ModemConfigLan { IP = "10.1.2.3", Gateway = "10.1.2.1", SubnetMask = "255.255.255.0", ServerIP = "10.1.2.4", MACAddress = "AA-BB-0C" });
                var config = printer.GetModemConfig(0);

                Assert.Equal("10.1.2.3", config.IP);
                Assert.Equal("255.255.255.0", config.SubnetMask);
                Assert.Equal("10.1.2.4", config.ServerIP);
                Assert.Equal("AA-BB-0C", config.MACAddress);
                Assert.Equal("CONNECTED", printer.ReadModemStatusText(0));
                Assert.Equal("Firmware 2.1.0", printer.GetInfoVersionFirmware(0));
                Assert.Equal(0, printer.GetWriteAndSendPackages().CountWrite);
                // The log block keeps the fiscal number and both host blocks in their own slots.
                var logs = (PackageModemLogs)typeof(FiscalPrinter).GetMethod("ReadModemLogs", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(printer, new object[] { (ushort)0 });
                Assert.Equal("ZT001", Encoding.ASCII.GetString(logs.ZN));
                Assert.Equal("primary.host", Encoding.ASCII.GetString(logs.Host_byte, 0, 60).TrimEnd('\0'));
                Assert.Equal("second.host", Encoding.ASCII.GetString(logs.Host_byte, 60, 50).TrimEnd('\0'));
            }
        }

        [Fact]
        public void FiscalMemoryPackets_SearchVerifyAndRead()
        {
            using (var session = new PrinterSession())
            {
                var printer = session.Printer;
                printer.Sale(1, TaxRateGroup.A, false, "TEA", 1m, 10m, false);
                printer.Payment(PaymentType.NUMERAR, 10m, false, true);
                printer.PrintZReport(0);

                Assert.Equal(2, printer.GetCollPacksZ(1));
                Assert.Equal(1u, printer.SearchPacketNoInFiscalMemory(0, 1, FiscalMemoryPacketType.SaleReceipt, 1));
                Assert.Equal(2u, printer.GetPacketByZReportNumber(0, 1));
                printer.VerifyPacketInFiscalMemory(0, 2);
                Assert.Throws<PrinterException>(() => printer.VerifyPacketInFiscalMemory(0, 9));
                Assert.Contains("addFiscalReceipt", printer.GetPacketXml(1));
                var packet = printer.GetPacketXDocument(1);
                Assert.Equal("1", packet.Root.Element("PacketNumber").Value);
                Assert.Contains(packet.Root.Descendants(), e => e.Name.LocalName == "ProductName" && e.Value == "TEA");
                Assert.Equal(2, printer.GetWriteAndSendPackages().CountWrite);
            }
        }

        [Fact]
        public void VisualReportZ_WritesTheShiftAsHtml()
        {
            var folder = Path.Combine(Path.GetTempPath(), "zenmetia-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            using (var session = new PrinterSession())
            {
                var printer = session.Printer;
                printer.AddMoneyToCashDrawer(50m);
                printer.Sale(1, TaxRateGroup.A, false, "TEA", 1m, 10m, false);
                printer.Payment(PaymentType.NUMERAR, 20m, false, true);
                printer.PrintZReport(0);
                printer.PathFolderForVisualReport = folder;
                printer.GenerateVisualReportZ(1, 1);
                var xml = printer.GetXMLReportZ(1);

                Assert.Equal(3, xml.Root.Elements("Packet").Count());
                var html = File.ReadAllText(printer.LastPathVisualChecks);
                Assert.Contains("Z report 1", html);
                Assert.Contains("ReportZ", html);
                Assert.Contains("1000", html);
            }

            Directory.Delete(folder, true);
        }
    }
}
