// Stand-in for the fiscal printer, not part of the driver: the commands and the state they keep
// (passwords, tax rates, products, the open receipt, day totals, cash, fiscal memory packets).
// Codes and layouts follow the driver's code; the codes the driver only names are those of its
// CommandType table.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace FiscalPrinterStandIn
{
    public sealed partial class PrinterDevice
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Report = "urn:acpsppgl";
        private const int PacketPartSize = 512;
        private const int Cash = 3;

        private readonly Encoding encoding = Encoding.GetEncoding(866);
        private readonly DateTime started = DateTime.Now;
        private TimeSpan clockOffset;

        static PrinterDevice()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        // ---- State a test may look at. ----

        /// <summary>What the printer printed, one entry a line.</summary>
        public List<string> Journal { get; } = new List<string>();

        /// <summary>Fiscal memory packets, numbered from 1.</summary>
        public List<StoredPacket> FiscalMemory { get; } = new List<StoredPacket>();

        public long CashCoins { get; private set; }

        public bool IsReceiptOpen => receipt != null;

        public bool IsCashDrawerOpen { get; private set; }

        public int ZReportCount => zEnds.Count;

        public string[] CustomerDisplay { get; } = { string.Empty, string.Empty };

        public List<byte[]> RsPortData { get; } = new List<byte[]>();

        public List<byte> Logo { get; } = new List<byte>();

        public byte Contrast { get; private set; }

        public int EnergySave { get; private set; }

        public byte[] Font { get; private set; }

        public bool FirmwareUpdateStarted { get; private set; }

        public byte[] ModemConfig { get; } = new byte[512];

        // ---- Internal state. ----

        private readonly ushort[] passwords = new ushort[10];
        private readonly string[] cashiers = Enumerable.Range(1, 8).Select(i => "CASHIER " + i).ToArray();
        private readonly int[] taxRates = { 2000, 800, 0, 0, 0 };
        private bool taxAdded;
        private DateTime taxDate = DateTime.Today;
        private readonly Dictionary<ulong, StoredProduct> products = new Dictionary<ulong, StoredProduct>();
        private readonly Dictionary<byte, StoredProduct> fuels = new Dictionary<byte, StoredProduct>();
        private readonly string[] advertising = new string[9];
        private readonly string[] paymentNames = new string[16];
        private Receipt receipt;
        private Day day = new Day();
        private bool shiftOpen;
        private bool serviceReceiptOpen;
        private readonly List<int> zEnds = new List<int>();
        private DateTime lastZ = DateTime.Now;
        private DateTime lastX = DateTime.Today;
        private long yearTotal, yearVat;
        private int lastReceiptPacket;
        private bool fiscalized, personalized, logoEnabled, paperCut = true, online = true;
        private string fiscalNo = string.Empty, registrationNo = string.Empty, registrationKey = string.Empty;
        private string[] fiscalAttributes = { string.Empty, string.Empty, string.Empty };
        private string inspectorPassword = "000000";
        private DateTime registered;
        private const string Serial = "ZT00000000000000001";

        public sealed class StoredPacket
        {
            public byte[] Bytes;
            public int Type;
            public int Shift;
            public int ReceiptNo;
        }

        private sealed class StoredProduct
        {
            public string Name;
            public int Tax;
            public long Price;
            public byte Decimals;
            public bool IsReturn;
            public byte Measure;
            public long SaleQty, SaleSum;
        }

        private sealed class Line
        {
            public ulong Code;
            public string Name;
            public int Tax;
            public long Qty;
            public long Price;
            public long Amount;
        }

        private sealed class Receipt
        {
            public readonly List<Line> Lines = new List<Line>();
            public readonly List<KeyValuePair<int, long>> Payments = new List<KeyValuePair<int, long>>();
            public long Adjustments;
            public bool Paying;

            public long Total => Lines.Sum(l => l.Amount) + Adjustments;
        }

        private sealed class Day
        {
            public int SaleCount;
            public readonly long[] ByTax = new long[6];
            public readonly long[] ByPayment = new long[16];
            public readonly long[] VatByTax = new long[6];
            public long Discounts, Margins, Added, Given, CancelAmount;
            public int CancelCount;
        }

        private DateTime Now => DateTime.Now + clockOffset;

        private byte[] Execute(byte no, byte code, byte[] p)
        {
            switch (code)
            {
                case 0x00: return StatusBlock();
                case 0x01: return new[] { Bcd(Now.Day), Bcd(Now.Month), Bcd(Now.Year % 100) };
                case 0x02: return SetDate(p);
                case 0x03: return new[] { Bcd(Now.Hour), Bcd(Now.Minute), Bcd(Now.Second) };
                case 0x04:
                    clockOffset = Now.Date.AddHours(FromBcd(p[0])).AddMinutes(FromBcd(p[1])).AddSeconds(FromBcd(p[2])) - DateTime.Now;
                    return None();
                case 0x05: return WritePassword(p);
                case 0x06:
                    Check(p, 8);
                    Need(p[2] < 8, 22);
                    cashiers[p[2]] = p[3] == 0 ? "CASHIER " + (p[2] + 1) : Text(p, 4, p[3]);
                    return None();
                case 0x07: return ResetReceipt();
                case 0x08: return WriteProduct(p);
                case 0x09:
                    Check(p, 9);
                    lastX = Now.Date;
                    Print("X REPORT " + Coins(day.ByTax.Sum()));
                    return None();
                case 0x0A:
                    Check(p, 9);
                    Print("ARTICLE REPORT " + products.Count);
                    return None();
                case 0x0B: return ReadProduct(p);
                case 0x0C: return WriteFuelProduct(p);
                case 0x0D: return ZReport(p);
                case 0x0E: Print(string.Empty); return None();
                case 0x0F: return FuelSale(p);
                case 0x10: return MoveMoney(I32(p, 0), true);
                case 0x11:
                case 0x1A:
                    Check(p, 9);
                    Print((code == 0x11 ? "LONG" : "SHORT") + " PERIODIC REPORT " + DateFrom(p, 2).ToString("d", Invariant) + "-" + DateFrom(p, 5).ToString("d", Invariant));
                    return None();
                case 0x12: return Sale(p);
                case 0x13: Print(Text(p, 1, p[0])); return None();
                case 0x14: return Payment(p);
                case 0x15: return WriteRegistration(p);
                case 0x16: return Fiscalize(p);
                case 0x17: return Advertising(p);
                case 0x18: return MoveMoney(I32(p, 0), false);
                case 0x19: return WriteTaxRates(p);
                case 0x1B:
                    Need(p[0] < 2, 22);
                    CustomerDisplay[p[0]] = Text(p, 2, p[1]);
                    return None();
                case 0x1C: return Memory(p);
                case 0x1D: IsCashDrawerOpen = true; return None();
                case 0x1E:
                    var copy = p[0] | p[1] << 8 | p[2] << 16 | p[3] << 24;
                    copy = copy == 0 ? lastReceiptPacket : copy;
                    Need(copy > 0 && copy <= FiscalMemory.Count, 22);
                    Print("COPY OF PACKET " + copy);
                    return None();
                case 0x1F:
                    Check(p, 9);
                    Need(U16(p, 2) <= U16(p, 4) && U16(p, 4) <= zEnds.Count, 22);
                    Print("PERIODIC REPORT Z" + U16(p, 2) + "-Z" + U16(p, 4));
                    return None();
                case 0x20: Print("VERSION V1.02.7"); return None();
                case 0x21: return BitConverter.GetBytes(CashCoins).Take(5).ToArray();
                case 0x22: return Discount(p);
                case 0x23: Print("EAN13 " + Text(p, 0, 13)); return None();
                case 0x24: online = true; return None();
                case 0x25: online = false; return None();
                case 0x26: Need(p[0] <= 3, 22); return None();
                case 0x27: Print("CODE128 " + BitConverter.ToString(p, 1, p[0])); return None();
                case 0x28: return ServiceReport(p);
                case 0x29:
                    Need(p[0] == 254, 22);
                    Print("CODE128 " + Text(p, 2, p[1]));
                    return None();
                case 0x2A: return DayReport(p);
                case 0x2B: return ReceiptReport();
                case 0x2C: return ReadTaxRates();
                case 0x2D: return LogoCommand(no, p);
                case 0x2E: paperCut = !paperCut; return None();
                case 0x2F: Contrast = p[0]; return None();
                case 0x30: return new byte[2];
                case 0x31: EnergySave = I32(p, 0); return None();
                case 0x32: return PaymentName(p);
                case 0x33: return None();
                case 0x34:
                    Check(p, 8);
                    personalized = true;
                    return new byte[2];
                case 0x35: return Modem(p);
                case 0x36: Need(p[0] <= 2, 22); return None();
                case 0x37: Print("QR " + Text(p, 2, U16(p, 0))); return None();
                case 0x38:
                    Check(p, 9);
                    Font = p.Skip(5).ToArray();
                    return None();
                case 0x39: Font = p; return None();
                case 0x3A: FirmwareUpdateStarted = true; return None();
                case 0x3C:
                    RsPortData.Add(p.Skip(2).Take(U16(p, 0)).ToArray());
                    return None();
                case 0x3E: return ReadFuelProduct(p);
                default: throw new Refusal { Status = 0x80 };
            }
        }

        private byte ReservedByte()
        {
            int value = (serviceReceiptOpen ? 1 : 0) | (receipt?.Paying == true ? 8 : 0) | (fiscalized ? 16 : 0)
                | (shiftOpen ? 32 : 0) | (receipt != null ? 64 : 0) | (personalized ? 0 : 128);
            return (byte)value;
        }

        private byte[] StatusBlock()
        {
            int flags = (receipt?.Paying == true ? 1 << 1 : 0) | (IsCashDrawerOpen ? 0 : 1 << 2) | (taxAdded ? 1 << 4 : 0)
                | (shiftOpen ? 1 << 5 : 0) | (receipt != null ? 1 << 6 : 0) | (logoEnabled ? 1 << 9 : 0)
                | (paperCut ? 0 : 1 << 10) | (serviceReceiptOpen ? 1 << 11 : 0) | (fiscalized ? 1 << 12 : 0) | (online ? 1 << 14 : 0);
            var data = new List<byte> { (byte)flags, (byte)(flags >> 8) };
            data.AddRange(encoding.GetBytes(Serial.PadRight(19).Substring(0, 19)));
            data.AddRange(new[] { Bcd(registered.Day), Bcd(registered.Month), Bcd(registered.Year % 100), Bcd(registered.Hour), Bcd(registered.Minute) });
            data.AddRange(encoding.GetBytes(registrationNo.PadRight(10).Substring(0, 10)));
            foreach (var text in fiscalAttributes.Concat(new[] { fiscalNo }))
            {
                data.Add((byte)text.Length);
                data.AddRange(encoding.GetBytes(text));
            }

            data.AddRange(encoding.GetBytes("V1.02"));
            return data.ToArray();
        }

        private byte[] SetDate(byte[] p)
        {
            var date = DateFrom(p, 0);
            Need(date >= lastZ.Date, 0x24);
            clockOffset = date + Now.TimeOfDay - DateTime.Now;
            return None();
        }

        private byte[] WritePassword(byte[] p)
        {
            Need(p[2] < 10, 22);
            Need(passwords[p[2]] == U16(p, 0), 21);
            passwords[p[2]] = U16(p, 3);
            return None();
        }

        private byte[] Memory(byte[] p)
        {
            int address = U16(p, 0);
            if (address == 0x6200 && p[2] == 0x10)
            {
                return passwords.SelectMany(BitConverter.GetBytes).Take(p[3]).ToArray();
            }

            if (address == 0x61FC || address == 0x61FD)
            {
                return new byte[] { (byte)(address == 0x61FC ? 7 : 3) };
            }

            return new byte[p[3]];
        }

        // ---- Receipts. ----

        private Receipt OpenReceipt()
        {
            Need(!serviceReceiptOpen, 0x10);
            shiftOpen = true;
            return receipt ?? (receipt = new Receipt());
        }

        private byte[] Sale(byte[] p)
        {
            long qty = p[0] | p[1] << 8 | p[2] << 16;
            uint rawPrice = (uint)I32(p, 4);
            long price = rawPrice & 0x7FFFFFFF;
            int tax = p[8] - 128;
            Need(tax >= 0 && tax <= 5, 23);
            bool fromMemory = p[9] == 255;
            int codeAt = fromMemory ? 10 : 10 + p[9];
            ulong code = U48(p, codeAt);
            string name = fromMemory ? null : Text(p, 10, p[9]);
            if (fromMemory)
            {
                Need(products.ContainsKey(code), 22);
                name = products[code].Name;
            }

            Need(receipt == null || !receipt.Paying, 0x25);
            long amount = (long)Math.Round(price * qty / 1000m, MidpointRounding.AwayFromZero) * ((rawPrice & 0x80000000) != 0 ? -1 : 1);
            var open = OpenReceipt();
            Need(open.Total + amount >= 0, 27);
            open.Lines.Add(new Line { Code = code, Name = name, Tax = tax, Qty = qty, Price = price, Amount = amount });
            if (products.ContainsKey(code))
            {
                products[code].SaleQty += qty;
                products[code].SaleSum += amount;
            }

            Print(name + " " + (qty / 1000m).ToString("F3", Invariant) + " x " + Coins(price) + " = " + Coins(amount));
            return Amounts(open.Lines.Where(l => l.Code == code).Sum(l => l.Amount), open.Total);
        }

        private byte[] FuelSale(byte[] p)
        {
            bool bySum = (p[0] & 0x80) != 0;
            byte code = (byte)(p[0] & 0x7F);
            long value = p[1] | p[2] << 8 | p[3] << 16;
            long price = BitConverter.ToInt16(p, 4);
            Need(fuels.ContainsKey(code), 0x36);
            Need(price > 0, 22);
            Need(receipt == null || !receipt.Paying, 0x25);
            long qty = bySum ? value * 100 / price : value;
            long amount = bySum ? value : (long)Math.Round(value * price / 100m, MidpointRounding.AwayFromZero);
            var fuel = fuels[code];
            var open = OpenReceipt();
            open.Lines.Add(new Line { Code = code, Name = fuel.Name, Tax = fuel.Tax, Qty = qty * 10, Price = price, Amount = amount });
            Print(fuel.Name + " " + (qty / 100m).ToString("F2", Invariant) + (fuel.Measure == 0 ? " L" : " M3") + " = " + Coins(amount));
            return Amounts(amount, open.Total);
        }

        private byte[] Discount(byte[] p)
        {
            byte operation = p[0];
            uint raw = (uint)I32(p, 1);
            bool isDiscount = (raw & 0x80000000) != 0;
            bool percent = operation == 0 || operation == 2;
            Need(operation <= 3, 22);
            Need(receipt != null && receipt.Lines.Count > 0, 45);
            Need(!receipt.Paying, 46);
            long value = percent ? raw & 0x00FFFFFF : raw & 0x7FFFFFFF;
            long basis = operation < 2 ? receipt.Lines.Last().Amount : receipt.Total;
            long adjustment = percent ? (long)Math.Round(basis * value / 10000m, MidpointRounding.AwayFromZero) : value;
            receipt.Adjustments += isDiscount ? -adjustment : adjustment;
            if (isDiscount)
            {
                day.Discounts += adjustment;
            }
            else
            {
                day.Margins += adjustment;
            }

            Print((isDiscount ? "DISCOUNT " : "MARKUP ") + Text(p, 6, p[5]) + " " + Coins(adjustment));
            return Amounts(adjustment | (isDiscount ? 0x80000000L : 0), receipt.Total);
        }

        private byte[] Payment(byte[] p)
        {
            int type = p[0] & 0x3F;
            uint raw = (uint)I32(p, 1);
            bool close = (raw & 0x80000000) != 0;
            Need(type < 16, 24);
            Need(receipt != null, 0x27);
            receipt.Paying = true;
            receipt.Payments.Add(new KeyValuePair<int, long>(type, raw & 0x7FFFFFFF));
            long paid = receipt.Payments.Sum(x => x.Value);
            long total = receipt.Total;
            Print("PAYMENT " + type + " " + Coins(raw & 0x7FFFFFFF));
            if (paid < total)
            {
                return BitConverter.GetBytes((int)(total - paid));
            }

            var change = BitConverter.GetBytes((int)(paid - total) | int.MinValue);
            return close ? change.Concat(BitConverter.GetBytes(CloseReceipt(paid - total))).ToArray() : change;
        }

        private int CloseReceipt(long change)
        {
            day.SaleCount++;
            foreach (var line in receipt.Lines)
            {
                day.ByTax[line.Tax] += line.Amount;
            }

            day.ByTax[receipt.Lines.Last().Tax] += receipt.Adjustments;
            foreach (var payment in receipt.Payments)
            {
                day.ByPayment[payment.Key] += payment.Value;
            }

            day.ByPayment[receipt.Payments.Last().Key] -= change;
            CashCoins += receipt.Payments.Where(x => x.Key == Cash).Sum(x => x.Value) - change;
            var vat = new long[6];
            for (int g = 0; g < 5; g++)
            {
                long turnover = receipt.Lines.Where(l => l.Tax == g).Sum(l => l.Amount) + (receipt.Lines.Last().Tax == g ? receipt.Adjustments : 0);
                vat[g] = Vat(turnover, g);
                day.VatByTax[g] += vat[g];
            }

            yearTotal += receipt.Total;
            yearVat += vat.Sum();
            var body = new XElement(Report + "addFiscalReceipt", Card(), new XElement("datetime", Now.ToString("s", Invariant)),
                new XElement("receipt", day.SaleCount),
                new XElement("activities", receipt.Lines.Select(l => new XElement("field", new XElement("name", l.Name), new XElement("unit", l.Code),
                    new XElement("price", Coins(l.Price)), new XElement("amount", (l.Qty / 1000m).ToString("F3", Invariant)),
                    new XElement("tax", new XElement("code", TaxCode(l.Tax)))))),
                new XElement("data", new XElement("payments", receipt.Payments.Select(x => new XElement("field",
                    new XElement("type", PaymentCode(x.Key)), new XElement("deposit", Coins(x.Value)))))),
                new XElement("taxes", Enumerable.Range(0, 5).Where(g => receipt.Lines.Any(l => l.Tax == g)).Select(g => new XElement("field",
                    new XElement("code", TaxCode(g)), new XElement("percent", Coins(taxRates[g])), new XElement("rate", Coins(vat[g]))))));
            lastReceiptPacket = Store(body, 1, day.SaleCount, new byte[0]);
            Print("RECEIPT " + day.SaleCount + " TOTAL " + Coins(receipt.Total) + " CHANGE " + Coins(change));
            receipt = null;
            return lastReceiptPacket;
        }

        private byte[] ResetReceipt()
        {
            if (receipt != null)
            {
                day.CancelCount++;
                day.CancelAmount += receipt.Total;
                Print("RECEIPT CANCELLED");
                receipt = null;
            }

            return None();
        }

        private byte[] ReceiptReport()
        {
            var data = new List<byte>();
            for (int g = 0; g < 6; g++)
            {
                data.AddRange(BitConverter.GetBytes((int)(receipt?.Lines.Where(l => l.Tax == g).Sum(l => l.Amount) ?? 0)));
            }

            for (int t = 0; t < 10; t++)
            {
                data.AddRange(BitConverter.GetBytes((int)(receipt?.Payments.Where(x => x.Key == t).Sum(x => x.Value) ?? 0)));
            }

            data.Add((byte)(receipt?.Lines.Count ?? 0));
            return data.ToArray();
        }

        private byte[] MoveMoney(int amount, bool add)
        {
            Need(receipt == null, 0x2C);
            Need(add || amount <= CashCoins, 0x23);
            shiftOpen = true;
            CashCoins += add ? amount : -amount;
            if (add)
            {
                day.Added += amount;
            }
            else
            {
                day.Given += amount;
            }

            var body = new XElement(Report + "addServiceReceipt", Card(), new XElement("datetime", Now.ToString("s", Invariant)),
                new XElement("data", new XElement("type", add ? 1 : 2), new XElement("total", Coins(amount))));
            Store(body, 3, 0, new byte[0]);
            Print((add ? "CASH IN " : "CASH OUT ") + Coins(amount));
            return BitConverter.GetBytes((int)CashCoins);
        }

        private byte[] ServiceReport(byte[] p)
        {
            if (p[0] == 255)
            {
                serviceReceiptOpen = false;
                Print("SERVICE RECEIPT CLOSED");
                return None();
            }

            Need(receipt == null, 0x2C);
            serviceReceiptOpen = true;
            Print(p[0] == 254 ? "BARCODE " + Text(p, 2, p[1]) : Text(p, 1, p[0]));
            return None();
        }

        // ---- Reports. ----

        private byte[] ZReport(byte[] p)
        {
            Check(p, 9);
            Need(receipt == null, 0x2C);
            int number = zEnds.Count + 1;
            var now = Now;
            var body = new XElement(Report + "addReport", Card(), new XElement("type", 1), new XElement("id", FiscalMemory.Count + 1),
                new XElement("datetime", now.ToString("s", Invariant)), new XElement("report", number),
                new XElement("daily",
                    new XElement("receipts", new XElement("field", new XElement("count", day.SaleCount))),
                    new XElement("totals", new XElement("in", Coins(day.Added)), new XElement("out", Coins(day.Given))),
                    new XElement("taxes", Enumerable.Range(0, 5).Select(g => new XElement("field", new XElement("code", TaxCode(g)),
                        new XElement("percent", Coins(taxRates[g])), new XElement("rate", Coins(day.VatByTax[g])), new XElement("cost", Coins(day.ByTax[g]))))),
                    new XElement("payments1", UsedPayments().Select(t => new XElement("field", new XElement("type", PaymentCode(t)), new XElement("total", Coins(day.ByPayment[t]))))),
                    new XElement("petrochemicals", new XElement("field", new XElement("payments",
                        UsedPayments().Select(t => new XElement("field", new XElement("type", PaymentCode(t)), new XElement("total", Coins(0)))))))));
            // The stored block starts with tag 13 and the report's date and time in BCD.
            var header = new byte[] { 13, Bcd(now.Day), Bcd(now.Month), Bcd(now.Year % 100), Bcd(now.Hour), Bcd(now.Minute) };
            Store(body, 0, number, header);
            zEnds.Add(FiscalMemory.Count);
            Print("Z REPORT " + number + " TOTAL " + Coins(day.ByTax.Sum()));
            lastZ = now;
            day = new Day();
            shiftOpen = false;
            return None();
        }

        private IEnumerable<int> UsedPayments()
        {
            return Enumerable.Range(0, 16).Where(t => t == Cash || day.ByPayment[t] != 0).ToList();
        }

        private byte[] DayReport(byte[] p)
        {
            var data = new List<byte>();
            if (p.Length == 0)
            {
                data.AddRange(BitConverter.GetBytes((short)day.SaleCount));
                Ints(data, day.ByTax);
                Ints(data, day.ByPayment.Take(10));
                Ints(data, new[] { day.Margins, day.Discounts, day.Added });
                data.AddRange(BitConverter.GetBytes((short)0));
                Ints(data, new long[16]);
                Ints(data, new[] { 0L, 0L, day.Given });
                return data.ToArray();
            }

            switch (p[0])
            {
                case 0:
                    data.AddRange(BitConverter.GetBytes((short)(zEnds.Count + 1)));
                    data.AddRange(new byte[4]);
                    data.AddRange(new[] { Bcd(lastZ.Day), Bcd(lastZ.Month), Bcd(lastZ.Year % 100), Bcd(lastZ.Hour), Bcd(lastZ.Minute) });
                    data.AddRange(new[] { Bcd(lastX.Day), Bcd(lastX.Month), Bcd(lastX.Year % 100) });
                    data.AddRange(BitConverter.GetBytes((short)products.Count));
                    break;
                case 1:
                    Ints(data, day.VatByTax);
                    break;
                case 2:
                    data.AddRange(new byte[12]);
                    data.AddRange(BitConverter.GetBytes((short)day.CancelCount));
                    data.AddRange(BitConverter.GetBytes((short)0));
                    Ints(data, new[] { day.CancelAmount, 0L });
                    break;
                case 3:
                    data.AddRange(BitConverter.GetBytes(100000 - FiscalMemory.Count));
                    break;
                case 4:
                    data.AddRange(BitConverter.GetBytes(yearTotal));
                    data.AddRange(BitConverter.GetBytes(yearVat));
                    break;
                case 5:
                    data.Add((byte)registrationNo.Length);
                    data.AddRange(Encoding.ASCII.GetBytes(registrationNo.PadRight(24, '\0')));
                    data.Add((byte)registrationKey.Length);
                    data.AddRange(Encoding.ASCII.GetBytes(registrationKey));
                    break;
                default:
                    throw Fail(22);
            }

            return data.ToArray();
        }

        // ---- Programming. ----

        private byte[] ReadTaxRates()
        {
            var data = new List<byte> { 5, Bcd(taxDate.Day), Bcd(taxDate.Month), Bcd(taxDate.Year % 100) };
            foreach (var rate in taxRates)
            {
                data.AddRange(BitConverter.GetBytes((short)rate));
            }

            data.Add((byte)(2 | (taxAdded ? 16 : 0)));
            return data.ToArray();
        }

        private byte[] WriteTaxRates(byte[] p)
        {
            Check(p, 8);
            Need(receipt == null, 0x2C);
            Need(p[2] <= 5, 26);
            for (int g = 0; g < p[2]; g++)
            {
                taxRates[g] = U16(p, 3 + 2 * g);
            }

            taxAdded = (p[3 + 2 * p[2]] & 16) != 0;
            taxDate = Now.Date;
            return None();
        }

        private byte[] WriteProduct(byte[] p)
        {
            Check(p, 8);
            uint price = (uint)I32(p, 3);
            int length = p[8];
            products[U48(p, 9 + length)] = new StoredProduct
            {
                Decimals = p[2],
                Price = price & 0x7FFFFFFF,
                IsReturn = (price & 0x80000000) != 0,
                Tax = p[7] - 128,
                Name = Text(p, 9, length)
            };
            return None();
        }

        private byte[] ReadProduct(byte[] p)
        {
            ulong code = U48(p, 0);
            Need(products.ContainsKey(code), 22);
            var product = products[code];
            long scale = (long)Math.Pow(10, 3 - product.Decimals);
            var name = encoding.GetBytes(product.Name);
            var data = new List<byte> { (byte)(name.Length | (product.IsReturn ? 0x80 : 0)) };
            data.AddRange(name);
            data.AddRange(BitConverter.GetBytes((int)(product.SaleQty / scale)).Take(3));
            data.Add(product.Decimals);
            data.AddRange(BitConverter.GetBytes((int)product.Price));
            data.Add((byte)(0x80 + product.Tax));
            data.AddRange(BitConverter.GetBytes(product.SaleSum).Take(5));
            data.AddRange(new byte[3 + 1 + 5]);
            return data.ToArray();
        }

        private byte[] WriteFuelProduct(byte[] p)
        {
            Check(p, 8);
            int length = p[4];
            fuels[p[2]] = new StoredProduct { Tax = p[3] - 128, Name = Text(p, 5, length), Measure = p[5 + length] };
            return None();
        }

        private byte[] ReadFuelProduct(byte[] p)
        {
            Need(fuels.ContainsKey(p[0]), 0x36);
            var fuel = fuels[p[0]];
            var data = new List<byte> { (byte)(0x80 + fuel.Tax), 0 };
            data.AddRange(encoding.GetBytes(fuel.Name.PadRight(30, '\0').Substring(0, 30)));
            data.Add(0);
            data.Add(fuel.Measure);
            return data.ToArray();
        }

        private byte[] Advertising(byte[] p)
        {
            Need(p[0] <= 8, 22);
            if (p[1] == 255)
            {
                var text = encoding.GetBytes(advertising[p[0]] ?? string.Empty);
                return new[] { (byte)text.Length }.Concat(text).ToArray();
            }

            advertising[p[0]] = Text(p, 2, p[1] & 0x3F);
            return None();
        }

        private byte[] PaymentName(byte[] p)
        {
            Need(p[2] < 16, 24);
            if (p[3] == 0)
            {
                var name = encoding.GetBytes(paymentNames[p[2]] ?? "PAYMENT " + (p[2] + 1));
                return new[] { (byte)name.Length }.Concat(name).ToArray();
            }

            paymentNames[p[2]] = Text(p, 4, p[3]);
            return None();
        }

        private byte[] WriteRegistration(byte[] p)
        {
            Check(p, 8);
            // The enterprise number before the two inspector passwords has no length byte, so the
            // split is the one whose length bytes end exactly at the end of the frame.
            for (int company = 0; company + 14 <= p.Length; company++)
            {
                int at = 2 + company + 12;
                if (at >= p.Length || at + 1 + p[at] >= p.Length || at + 2 + p[at] + p[at + 1 + p[at]] != p.Length)
                {
                    continue;
                }

                Need(Text(p, 2 + company, 6) == inspectorPassword, 21);
                inspectorPassword = Text(p, 8 + company, 6);
                registrationNo = Text(p, at + 1, p[at]);
                registrationKey = Text(p, at + 2 + p[at], p[at + 1 + p[at]]);
                return None();
            }

            throw Fail(20);
        }

        private byte[] Fiscalize(byte[] p)
        {
            Check(p, 8);
            var at = 2;
            var texts = new string[4];
            for (int i = 0; i < 4; i++)
            {
                texts[i] = Text(p, at + 1, p[at]);
                at += 1 + p[at];
            }

            fiscalAttributes = texts.Take(3).ToArray();
            fiscalNo = texts[3];
            fiscalized = true;
            registered = Now;
            return None();
        }

        private byte[] LogoCommand(byte no, byte[] p)
        {
            Check(p, 8);
            int width = U16(p, 3), height = U16(p, 5);
            if (width == 0 || height == 0)
            {
                logoEnabled = p[2] == 1;
                return None();
            }

            BeginLogo(no, width / 8 * height);
            return null;
        }

        // ---- Modem and fiscal memory packets (command 0x35). ----

        private byte[] Modem(byte[] p)
        {
            var args = p.Skip(5).ToArray();
            switch (p[4])
            {
                case 0x05: return ModemAnswer(Encoding.ASCII.GetBytes("CONNECTED"));
                case 0x0A: return ModemAnswer(new byte[] { 0 });
                case 0x0F: return ModemAnswer(ModemConfig.Take(32).ToArray());
                case 0x10:
                    Array.Copy(args, ModemConfig, Math.Min(args.Length, ModemConfig.Length));
                    return ModemAnswer(new byte[0]);
                case 0x08:
                    Need(I32(args, 0) >= 1 && I32(args, 0) <= FiscalMemory.Count, 22);
                    return ModemAnswer(new byte[0]);
                case 0x09:
                    int index = FiscalMemory.FindIndex(x => x.Shift == U16(args, 0) && x.Type == args[2] && (x.Type == 0 || x.ReceiptNo == U16(args, 3)));
                    return index < 0 ? new byte[] { 1 } : ModemAnswer(BitConverter.GetBytes(index + 1));
                case 0x1F:
                    int packet = I32(args, 0), part = I32(args, 4);
                    if (packet < 1 || packet > FiscalMemory.Count || part * PacketPartSize >= FiscalMemory[packet - 1].Bytes.Length)
                    {
                        return new byte[] { 1 };
                    }

                    return ModemAnswer(FiscalMemory[packet - 1].Bytes.Skip(part * PacketPartSize).Take(PacketPartSize).ToArray());
                case 0x2D:
                    int z = BitConverter.ToInt16(args, 0);
                    return z < 0 || z > zEnds.Count ? new byte[] { 1 } : ModemAnswer(BitConverter.GetBytes(z == 0 ? 0 : zEnds[z - 1]));
                case 46:
                    return ModemAnswer(ModemLogs());
                default:
                    return new byte[] { 1 };
            }
        }

        /// <summary>
        /// Status(4) gap lock72 ZN(5) written(4) gap sent(4) gap seconds since sending(4) gap
        /// host(60) gap host(50), then the event log as zero-terminated messages.
        /// </summary>
        private byte[] ModemLogs()
        {
            var block = new byte[137];
            Encoding.ASCII.GetBytes("ZT001").CopyTo(block, 6);
            BitConverter.GetBytes(FiscalMemory.Count).CopyTo(block, 11);
            BitConverter.GetBytes(FiscalMemory.Count).CopyTo(block, 16);
            var lastWrite = FiscalMemory.Count == 0 ? started : lastPacketTime;
            BitConverter.GetBytes((int)(DateTime.Now - lastWrite).TotalSeconds).CopyTo(block, 21);
            Encoding.ASCII.GetBytes("primary.host").CopyTo(block, 26);
            Encoding.ASCII.GetBytes("second.host").CopyTo(block, 87);
            return block.Concat(Encoding.ASCII.GetBytes("Modem started\0Firmware 2.1.0\0")).ToArray();
        }

        private DateTime lastPacketTime;

        private static byte[] ModemAnswer(byte[] payload)
        {
            return new byte[] { 0 }.Concat(BitConverter.GetBytes((ushort)payload.Length)).Concat(payload).ToArray();
        }

        private int Store(XElement body, int type, int receiptNo, byte[] header)
        {
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soapenv", Soap.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "acpsppgl", Report.NamespaceName), new XElement(Soap + "Body", body));
            var bytes = header.Concat(Encoding.ASCII.GetBytes(envelope.ToString(SaveOptions.DisableFormatting))).ToArray();
            FiscalMemory.Add(new StoredPacket { Bytes = bytes, Type = type, Shift = zEnds.Count + 1, ReceiptNo = receiptNo });
            lastPacketTime = DateTime.Now;
            return FiscalMemory.Count;
        }

        private XElement Card()
        {
            return new XElement("card", new XElement("name", "STAND-IN SHOP"), new XElement("address", "1 TEST STREET"),
                new XElement("idnx", fiscalNo.Length > 0 ? fiscalNo : "0000000000000"), new XElement("factory", Serial));
        }

        // ---- Helpers. ----

        private long Vat(long turnover, int group)
        {
            long rate = group < 5 ? taxRates[group] : 0;
            return (long)Math.Round(taxAdded ? turnover * rate / 10000m : turnover * rate / (10000m + rate), MidpointRounding.AwayFromZero);
        }

        private static string TaxCode(int group)
        {
            return ((char)('A' + group)).ToString();
        }

        /// <summary>The payment codes of the packets, by the device's payment type number.</summary>
        private static string PaymentCode(int type)
        {
            string[] codes = { "2", "3.1", "3.2", "1", "3.3", "5", "6", "7", "8.1", "8.2", "8.3", "8.4", "8.5", "8.6", "8.7", "8.8" };
            return codes[type];
        }

        private void Check(byte[] p, int slot)
        {
            Need(p.Length >= 2 && U16(p, 0) == passwords[slot], 21);
        }

        private static void Need(bool condition, byte result)
        {
            if (!condition)
            {
                throw Fail(result);
            }
        }

        private void Print(string line)
        {
            Journal.Add(line);
        }

        private string Text(byte[] p, int offset, int length)
        {
            Need(offset + length <= p.Length, 20);
            return encoding.GetString(p, offset, length);
        }

        private static byte[] None()
        {
            return new byte[0];
        }

        private static byte[] Amounts(long first, long second)
        {
            return BitConverter.GetBytes((int)first).Concat(BitConverter.GetBytes((int)second)).ToArray();
        }

        private static void Ints(List<byte> data, IEnumerable<long> values)
        {
            foreach (var value in values)
            {
                data.AddRange(BitConverter.GetBytes((int)value));
            }
        }

        private static string Coins(long coins)
        {
            return (coins / 100m).ToString("F2", Invariant);
        }

        private static ushort U16(byte[] p, int offset)
        {
            return BitConverter.ToUInt16(p, offset);
        }

        private static int I32(byte[] p, int offset)
        {
            return BitConverter.ToInt32(p, offset);
        }

        private static ulong U48(byte[] p, int offset)
        {
            var bytes = new byte[8];
            Array.Copy(p, offset, bytes, 0, 6);
            return BitConverter.ToUInt64(bytes, 0);
        }

        private static byte Bcd(int value)
        {
            return (byte)(value / 10 << 4 | value % 10);
        }

        private static int FromBcd(byte value)
        {
            return (value >> 4) * 10 + (value & 15);
        }

        private static DateTime DateFrom(byte[] p, int offset)
        {
            return new DateTime(2000 + FromBcd(p[offset + 2]), FromBcd(p[offset + 1]), FromBcd(p[offset]));
        }
    }
}
