using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using ZenmeTia.Domain;
using ZenmeTia.Enums;
using ZenmeTia.Helpers;

namespace ZenmeTia.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void Framing_StuffsDleBothWays()
        {
            using (var session = new PrinterSession())
            {
                // 0x1010 puts DLE bytes into the request and, read back, into the reply.
                session.Printer.WriteProgrammingPassword(0, 0x1010);
                session.Printer.WriteReportPassword(0, 0x1003);

                var passwords = session.Printer.ReadPasswords();
                Assert.Equal(0x1010, passwords[8]);
                Assert.Equal(0x1003, passwords[9]);
            }
        }

        [Fact]
        public void Framing_ResendsAfterNak()
        {
            using (var session = new PrinterSession())
            {
                var frames = session.Device.FramesReceived;
                session.Device.NakNextFrames = 2;

                session.Printer.LineFeed();

                Assert.Equal(frames + 3, session.Device.FramesReceived);
            }
        }

        [Fact]
        public void Framing_RejectsReplyWithWrongChecksum()
        {
            using (var session = new PrinterSession())
            {
                session.Device.CorruptNextChecksum = true;

                var error = Assert.ThrowsAny<Exception>(() => session.Printer.Personalize(0, true));
                Assert.Equal("The package is corrupted: checksum mismatch.", error.Message);
            }
        }

        [Fact]
        public void Exchange_ASecondCallerWaitsForTheOneUnderWay()
        {
            using (var session = new PrinterSession())
            {
                var printer = session.Printer;
                printer.Sale(1, TaxRateGroup.A, false, "TEA", 1m, 10m, false);
                // Holding the driver's lock stands for another caller's exchange under way.
                var exchange = typeof(FiscalPrinter).GetField("objectLock", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(printer);
                var calls = new Action[]
                {
                    () => printer.ReadStatus(), () => printer.ReadPaperStatus(), () => printer.ReadReceiptReport(),
                    () => printer.ReadDayReportNonTagOnlySaleCount(), () => printer.PrintServicePrintBarcode128("123456"),
                    () => Assert.Equal(1, printer.Payment(PaymentType.CARD, 10m, false, true).ReceiptNumber),
                };
                foreach (var call in calls)
                {
                    var frames = session.Device.FramesReceived;
                    Task waiting;
                    lock (exchange)
                    {
                        waiting = Task.Factory.StartNew(call, TaskCreationOptions.LongRunning);
                        Thread.Sleep(500);
                        Assert.Equal(frames, session.Device.FramesReceived);
                    }

                    waiting.Wait();
                }
            }
        }

        [Fact]
        public void DeviceErrors_BecomePrinterExceptions()
        {
            using (var session = new PrinterSession())
            {
                var wrongPassword = Assert.Throws<PrinterException>(() => session.Printer.PrintZReport(1));
                Assert.Equal(21, wrongPassword.ErrorCode);
                Assert.Equal("Wrong password.", wrongPassword.Message);

                var noReceipt = Assert.Throws<PrinterException>(() => session.Printer.Payment(PaymentType.CARD, 1m, false, true));
                Assert.Equal(0x27, noReceipt.ErrorCode);
            }
        }

        [Fact]
        public void ArgumentChecks_RefuseBeforeSending()
        {
            // No port is opened: every call is refused before a byte is sent.
            var printer = new FiscalPrinter("en-US");

            Assert.Throws<ArgumentException>(() => printer.Sale(1, TaxRateGroup.A, false, "X", 0m, 1m, false));
            Assert.Throws<ArgumentException>(() => printer.Sale(1, TaxRateGroup.A, false, new string('N', 76), 1m, 1m, false));
            Assert.Throws<ArgumentException>(() => printer.Sale(1, TaxRateGroup.A, false, "X", 1m, 21474836.48m, false));
            Assert.Throws<ArgumentException>(() => printer.Payment(PaymentType.CARD, -1m, false, true));
            Assert.Throws<ArgumentException>(() => printer.Discount(DiscountType.PercentForReceipt, 101m, "", true));
            Assert.Throws<ArgumentException>(() => printer.AddMoneyToCashDrawer(0m));
            Assert.Throws<ArgumentException>(() => printer.WriteDate(new DateTime(2001, 12, 31)));
            Assert.Throws<ArgumentException>(() => printer.PrintLongPeriodicReport(0, new DateTime(2001, 1, 1), DateTime.Today));
            Assert.Throws<ArgumentException>(() => printer.PrintQrCode("short"));
            Assert.Throws<ArgumentException>(() => printer.WriteBarcodeEan13("123"));
            Assert.Throws<ArgumentException>(() => printer.WriteBarcodeCode128(new string('1', 16), Code128Types.A));
            Assert.Throws<ArgumentException>(() => printer.WriteAdvertisingLine(10, "X", false, false));
            Assert.Throws<ArgumentException>(() => printer.WriteFiscalNo(0, "123", null, null, null));
            Assert.Throws<ArgumentException>(() => printer.WriteRegistrationNo(0, "123", "K", "000000", "111111", ""));
            Assert.Throws<ArgumentException>(() => printer.ChangeBaudRate(1200));
            Assert.Throws<ArgumentException>(() => printer.WriteCashier(9, 0, "ANNA"));
            Assert.Throws<ArgumentException>(() => printer.ReadProduct(0));
            // A fuel product code travels in one byte, a fuel sale's sum in three bytes of hundredths.
            Assert.Throws<ArgumentException>(() => printer.ReadProductFuel(259));
            // In a fuel sale the code's bit 7 marks a sale by sum.
            Assert.Throws<ArgumentException>(() => printer.SaleFuel(200, TaxRateGroup.A, false, "X", 1m, 2.50m));
            Assert.Throws<ArgumentException>(() => printer.SaleFuelBySum(3, TaxRateGroup.A, false, "X", 167772.16m, 2.50m));
            // A fuel sale's price travels in a 16-bit field of hundredths.
            Assert.Throws<ArgumentException>(() => printer.SaleFuel(3, TaxRateGroup.A, false, "X", 1m, 327.68m));
            Assert.Throws<ArgumentException>(() => printer.SaleFuelBySum(3, TaxRateGroup.A, false, "X", 5m, 327.68m));
            Assert.Throws<ArgumentException>(() => printer.ChangeCustomerDisplayProtocol((CustomerDisplayProtocol)7));
        }

        [Fact]
        public void Records_ZReportReadsTenPaymentForms()
        {
            // Ten sale totals from 272 and ten issued totals from 312 come before the service
            // totals at 352.
            var buffer = new byte[474];
            BitConverter.GetBytes(1500).CopyTo(buffer, 272 + 4 * 9);
            BitConverter.GetBytes(700).CopyTo(buffer, 312 + 4 * 9);

            var report = new ReportZ(buffer, Enumerable.Range(1, 10).Select(i => "FORM " + i).ToList());

            Assert.Equal("FORM 10", report.SaleOnFormsPaymentInCoins[9].Name);
            Assert.Equal(1500, report.SaleOnFormsPaymentInCoins[9].Value);
            Assert.Equal(700, report.IssuedOnFormsPaymentInCoins[9]);
        }

        [Fact]
        public void Records_SaleFlagsFollowTheFourBytePrice()
        {
            var record = new byte[122];
            BitConverter.GetBytes(1250).CopyTo(record, 116);
            record[120] = 3;
            record[121] = 1;

            var sale = new SalesOrReturn(record);

            Assert.Equal(1250, sale.PriceInCoins);
            Assert.Equal(3, sale.RealQuantityOfDecimalSeparator);
            Assert.Equal(1, sale.UseRealQuantityOfDecimalSeparator);
        }
    }
}
