/*
 * Declares the command set of a fiscal printer driver: opening a serial connection, running
 * receipts through sale, discount and payment, printing and reading reports, handling the cash
 * drawer, programming taxes, products, passwords, cashiers, logo and modem, and exporting
 * fiscal-memory packets and Z reports as XML. Receipt commands return SaleResult or PaymentResult,
 * and read commands fill PrinterStatus, Product, TaxRates and the other Domain types. Packet
 * numbers are uint throughout, so a number from SearchPacketNoInFiscalMemory or
 * GetPacketByZReportNumber fits PrintReceiptCopy and VerifyPacketInFiscalMemory. The interface
 * fixes no order of calls; any order the device needs is left to each implementation.
 */
using ZenmeTia.Domain;
using System;
using ZenmeTia.Enums;
using ZenmeTia.Helpers;

namespace ZenmeTia.Interfaces
    {
    public interface IFiscalPrinter_v1
        {
        int AddMoneyToCashDrawer(decimal addAmount);

        void ChangeBaudRate(int baudRate);

        void ChangeCustomerDisplayProtocol(CustomerDisplayProtocol protocol);

        void CloseServiceReport();

        void Comment(string comment);

        /// <summary>
        /// Callers that omit the last two arguments get readTimeout 5000 and debugMode false.
        /// </summary>
        void Connect(string portName, int baudRate, int readTimeout = 5000, bool debugMode = false);

        void DisableLogoPrinting(ushort programmingPassword);

        void Disconnect();

        void EnableLogoPrinting(ushort programmingPassword);

        /// <summary>
        /// Works over beginRange to endRange. Without a token the call cannot be cancelled, and
        /// progress may be null or receive int values.
        /// </summary>
        void GenerateVisualReportZ(int beginRange, int endRange, System.Threading.CancellationToken cancellationToken = default, Action<int> progress = null);

        /// <summary>
        /// Read-only; the rate is changed through ChangeBaudRate.
        /// </summary>
        int GetBaudRate { get; }

        int GetCollPacksZ(int Zreport);

        int GetLastZReport();

        ModemConfigLan GetModemConfig(ushort programmingPassword);

        string GetInfoVersionFirmware(ushort password = 0);

        string GetInfoVersionFirmwareBoard(ushort password = 0);

        uint GetPacketByZReportNumber(ushort programmingPassword, ushort zreportNumber);

        bool IsConnected { get; }

        int GiveMoneyFromCashDrawer(decimal giveAmount);

        void LineFeed();

        void LoadFont(ushort reportPassword, byte FontType, byte startSim, byte endSim, byte[] data);

        string LastPathVisualChecks { get; set; }

        string PathFolderForVisualReport { get; set; }

        void OpenCashDrawer();

        /// <summary>
        /// If productCodeFuel is omitted, 255 is passed. isServiceReceipt and closeReceipt are
        /// chosen on each call, and the result carries the amount plus packet and receipt numbers.
        /// </summary>
        PaymentResult Payment(PaymentType paymentType, decimal paymentAmount, bool isServiceReceipt, bool closeReceipt, ulong productCodeFuel = 255UL);

        void Personalize(ushort programmingPassword, bool isNormal);

        void PrintArticleReport(ushort reportPassword);

        /// <summary>
        /// This overload is limited to codes from startCode to endCode; the other overload takes no
        /// range.
        /// </summary>
        void PrintArticleReport(ushort reportPassword, ulong startCode, ulong endCode);

        void PrintLastReceiptCopy(bool useCondensedFont);

        void PrintLongPeriodicReport(ushort reportPassword, DateTime startDate, DateTime endDate);

        void PrintPeriodicReportByNumbers(ushort reportPassword, ushort reportStartNo, ushort reportEndNo);

        void PrintQrCode(string qrCode);

        void PrintReceiptCopy(uint packetNo, bool useCondensedFont);

        void PrintServicePrintBarcode128(string text);

        void PrintServiceReportBarcode(string barcode);

        void PrintServiceReportLine(string text);

        void PrintShortPeriodicReport(ushort reportPassword, DateTime startDate, DateTime endDate);

        void PrintVersion();

        void PrintXReport(ushort reportPassword);

        void PrintZReport(ushort reportPassword);

        string ReadAdvertisingLine(byte lineNo);

        decimal ReadCashDrawerAmount();

        string ReadCurrentModemTask(ushort programmingPassword);

        DateTime ReadDate();

        /// <summary>
        /// getTimeZreport stays false unless the caller asks for it.
        /// </summary>
        DayReport ReadDayReport(bool getTimeZreport = false);

        DayReport ReadDayReportNonTagOnlySaleCount();

        string ReadModemStatusText(ushort programmingPassword);
        (string error, PaperStatus status) ReadPaperStatus();

        /// <summary>
        /// Returns an array of ushort values, the same type that every password parameter here
        /// uses.
        /// </summary>
        ushort[] ReadPasswords();

        string ReadPaymentTypeName(byte paymentTypeNo);

        Product ReadProduct(ulong productCode);

        Product ReadProductFuel(ulong productCode);

        ReceiptReport ReadReceiptReport();

        PrinterStatus ReadStatus();

        PrinterStatus ReadStatusShort();

        TaxRates ReadTaxRates();

        TimeSpan ReadTime();

        void ResetCashier(byte no, ushort password);

        void ResetReceipt();

        /// <summary>
        /// Returns the same SaleResult type as the sale commands.
        /// </summary>
        SaleResult Discount(DiscountType discountType, decimal amount, string comment, bool isDiscount);

        SaleResult Sale(ulong productCode, TaxRateGroup taxRateGroup, bool productNameFromMemory, string productName, decimal productQuantity, decimal productPrice, bool printProductBarcode);

        SaleResult SaleFuel(ulong productCode, TaxRateGroup taxRateGroup, bool productNameFromMemory, string productName, decimal productQuantity, decimal productPrice);

        /// <summary>
        /// Takes a sum where SaleFuel takes productQuantity; the product and tax arguments are the
        /// same in both.
        /// </summary>
        SaleResult SaleFuelBySum(ulong productCode, TaxRateGroup taxRateGroup, bool productNameFromMemory, string productName, decimal sum, decimal productPrice);

        uint SearchPacketNoInFiscalMemory(ushort programmingPassword, ushort zReportNo, FiscalMemoryPacketType packetType, ushort receiptNo);

        void SendRS(ushort DataLength, byte[] data);

        void SetContrast(byte value);

        void SetEnergySave(int value);

        void SetPaperWidth(ushort length);

        void SetTimeOut(int timeout);

        void StartUpdateFirmware();

        void SwitchCustomerDisplayMode();

        void SwitchOnlineMode();

        void SwitchPaperCutterMode();

        void VerifyPacketInFiscalMemory(ushort programmingPassword, uint packetNo);

        void WriteAdvertisingLine(byte lineNo, string text, bool doubleWidth, bool doubleHeight);

        /// <summary>
        /// codeType defaults to Code128Types.A; the enum's other value is C.
        /// </summary>
        void WriteBarcodeCode128(string code128, Code128Types codeType = Code128Types.A);

        void WriteBarcodeEan13(string ean13);

        void WriteCashier(byte no, ushort password, string name);

        void WriteCashierPassword(byte cashierNo, ushort oldPassword, ushort newPassword);

        void WriteDataToSerialPort(byte[] data);

        void WriteDate(DateTime date);

        void WriteFiscalNo(ushort programmingPassword, string fiscalNo, string fiscalAttribute1, string fiscalAttribute2, string fiscalAttribute3);

        void WriteFont(byte[] Font);

        void WriteLineToCustomerDisplay(byte lineNo, string text);

        void WriteLogo(ushort programmingPassword, byte[] bmpBytes, bool invertLogo);

        void WriteModemConfig(ushort programmingPassword, ModemConfigLan cfg);

        void WritePaymentTypeName(byte paymentTypeNo, string paymentTypeName);

        void WriteProduct(ushort programmingPassword, Product product);

        void WriteProductFuel(ushort programmingPassword, Product product);

        void WriteProgrammingPassword(ushort oldPassword, ushort newPassword);

        /// <summary>
        /// Takes the programming password plus five strings, among them the current and new
        /// inspector passwords.
        /// </summary>
        void WriteRegistrationNo(ushort programmingPassword, string registrationNo, string registrationKey, string currentInspectorPassword, string newInspectorPassword, string textBoxRegistrationNo);

        void WriteReportPassword(ushort oldPassword, ushort newPassword);

        void WriteTaxRates(ushort programmingPassword, TaxRates taxRates);

        void WriteTime(TimeSpan time);

        /// <summary>
        /// startIndex and endIndex are ref, so an implementation may write back values that the
        /// caller sees after the call returns.
        /// </summary>
        void GenerateVisualReportZ(int NumberZReport, ref int startIndex, ref int endIndex, System.Threading.CancellationToken cancellationToken = default, Action<int> progress = null);

        WriteSendChecks GetWriteAndSendPackages();

        /// <summary>
        /// Returns a packet as a string, whereas GetPacketXDocument returns it as an XDocument.
        /// </summary>
        string GetPacketXml(int packID);

        /// <summary>
        /// Its progress callback takes a bool, unlike the int progress of the range methods.
        /// </summary>
        System.Xml.Linq.XDocument GetXMLReportZ(int NumberZReport, System.Threading.CancellationToken cancellationToken = default, Action<bool> progress = null);

        System.Collections.Generic.List<System.Xml.Linq.XDocument> GetListXDocumentPackage(int beginRange, int endRange, System.Threading.CancellationToken cancellationToken = default, Action<int> progress = null);

        /// <summary>
        /// As in the matching GenerateVisualReportZ overload, startIndex and endIndex are passed by
        /// ref.
        /// </summary>
        System.Collections.Generic.List<System.Xml.Linq.XDocument> GetListXDocumentPackage(int numberPackage, ref int startIndex, ref int endIndex, System.Threading.CancellationToken cancellationToken = default, Action<int> progress = null);

        System.Xml.Linq.XDocument GetPacketXDocument(int NumberPackage, System.Threading.CancellationToken cancellationToken = default, Action<bool> progress = null);

        /// <summary>
        /// Read-only serial number text; PrinterStatus also carries a SerialNo.
        /// </summary>
        string SerialNum { get; }
        }
    }
