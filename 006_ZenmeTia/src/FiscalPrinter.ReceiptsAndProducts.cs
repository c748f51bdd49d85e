/*
 * Builds and sends the fiscal printer's command packets for fuel sales, discounts, comment lines,
 * barcodes, receipt-buffer reset, and product programming and lookup, and turns some replies into
 * SaleResult or Product values. Each public method holds objectLock for its whole exchange. Inside
 * it, the method checks any arguments and packs them into a byte list in BitConverter order (low
 * byte first on little-endian hosts). It wraps that list in a Packet numbered with OperationNo and
 * tagged with a CommandType code, then passes it to SendData. The fuel sales read their fixed
 * reply with ReceiveData; every other method reads with BuildFromReceived, whose Data the discount
 * and product-read methods decode. Money travels as integers in hundredths, and a high bit in
 * several fields carries a return, discount or sale-by-sum flag.
 */
using Microsoft.Extensions.Logging.Abstractions;
using ZenmeTia.Domain;
using ZenmeTia.Enums;
using ZenmeTia.Helpers;
using ZenmeTia.Interfaces;
using ZenmeTia.Packets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Properties = RENLAREX.FiscalPrinter.Standart.Properties;


namespace ZenmeTia
{
    public partial class FiscalPrinter : IFiscalPrinter_v1
    {
        /// <summary>
        /// Продажа топливных товаров
        /// </summary>
        public SaleResult SaleFuel(ulong productCode,
                                    TaxRateGroup taxRateGroup,
                                    bool productNameFromMemory,
                                    string productName,
                                    decimal productQuantity,
                                    decimal productPrice)
        {
            lock (objectLock)
            {
                if (productCode > 127)
                    throw new ArgumentException($"{Properties.Resources.MaxProdId} {127.ToString()}");

                // The name length is checked only when productNameFromMemory is false; with it
                // true, productName is not looked at here.
                if (!productNameFromMemory && productName.Length > 75)
                    throw new ArgumentException(string.Format(Properties.Resources.LengthName, 75));

                // Zero and negative quantities are refused before packing, so the three quantity
                // bytes never need to carry a sign.
                if (productQuantity <= 0)
                    throw new ArgumentException(Properties.Resources.QtyMustGrZero);

                // The quantity is sent in hundredths, truncated: the upper limit 16777.215 becomes
                // (int)1677721.5 = 1677721, which fits the three-byte field, whose largest value
                // is 16777215.
                if (productQuantity > 16777.215m)
                    throw new ArgumentException($"{Properties.Resources.MaxProdQty} {16777.215m.ToString()}");

                if (productPrice < -327.68m)
                    throw new ArgumentException($"{Properties.Resources.MinProdPrice} {(-327.68m).ToString()}");

                if (productPrice > 327.67m)
                    throw new ArgumentException($"{Properties.Resources.MaxProdPrice} {327.67m.ToString()}");

                // Hundredths of the quantity, truncated toward zero, keep only the low three bytes
                // of the Int32; e.g. 12.345 gives 1234 = 0x04D2, sent as D2 04 00 on a
                // little-endian host.
                byte[] productQuantityBytes = BitConverter.GetBytes((int)(productQuantity * 100)).Take(3).ToArray();
                // The price in hundredths is sent as a 16-bit short; the checks above keep it
                // within -327.68 to 327.67.
                byte[] productPriceBytes = BitConverter.GetBytes((short)(productPrice * 100));
                var productPriceWithSalePriceBits = new BitArray(productPriceBytes);
                productPriceWithSalePriceBits.CopyTo(productPriceBytes, 0);

                // Only the lowest byte of productCode goes on the wire, and its bit 7 marks a sale
                // by sum (SaleFuelBySum), which is why codes above 127 are refused above.
                byte productCodeByte = BitConverter.GetBytes(productCode).Take(1).ToArray()[0];


                // The seven parameter bytes are, in order: code byte, three quantity bytes, two
                // price bytes and a constant 1. For example, code 3, 12.34 units at 45.99 gives 03
                // D2 04 00 F7 11 01.
                var parametersList = new List<byte>();
                parametersList.Add(productCodeByte);
                parametersList.AddRange(productQuantityBytes);
                parametersList.AddRange(productPriceBytes);
                parametersList.Add(1);

                var packet = new Packet
                {
                    No = OperationNo,
                    Code = (byte)CommandType.SetFuelSale,
                    Parameters = parametersList.ToArray()
                };

                // SendData gets this method's own name, taken by reflection, and false; the reply
                // is then read with ReceiveData rather than BuildFromReceived.
                SendData(packet, MethodBase.GetCurrentMethod().Name, false);
                // ReceiveData is asked for 8, and the reply's Data is then read at offsets 0 and
                // 4, so it must hold at least eight bytes or ToInt32 throws.
                var response = ReceiveData(8, false);

                // Both totals are signed Int32 values in hundredths, so a total with bit 31 set
                // comes back negative.
                int productAmount = BitConverter.ToInt32(response.Data, 0);
                int receiptAmount = BitConverter.ToInt32(response.Data, 4);

                // Both totals are divided by 100, so a raw 123456 is returned as 1234.56.
                return new SaleResult { ProductAmount = ((decimal)productAmount) / 100, ReceiptAmount = ((decimal)receiptAmount) / 100 };
            }
        }

        /// <summary>
        /// Описание метода FiscalPrinter.PrintServicePrintBarcode128
        /// </summary>
        /// <param name="text">Входной параметр с описанием метода FiscalPrinter.PrintServicePrintBarcode128</param>
        public void PrintServicePrintBarcode128(string text)
        {
            // Like the other commands, this method holds the lock for the whole exchange.
            lock (objectLock)
            {
                // Null and empty text are both refused, so at least one character is always sent.
                if (string.IsNullOrEmpty(text))
                    throw new ArgumentException(Properties.Resources.LineEmpty);

                // Up to 254 characters are allowed, which keeps the character count within the
                // single length byte sent next.
                if (text.Length > 254)
                    throw new ArgumentException(Properties.Resources.ServiceReportLineLength);

                var parametersList = new List<byte>();
                // Parameters are a fixed leading 254, one byte holding text.Length, then the
                // encoded text; the packet uses the SetAdditionalHeaderStrings command code, not a
                // barcode command.
                parametersList.Add(254);
                parametersList.Add((byte)text.Length);
                parametersList.AddRange(_encoding.GetBytes(text));

                var packet = new Packet
                {
                    No = OperationNo,
                    Code = (byte)CommandType.SetAdditionalHeaderStrings,
                    Parameters = parametersList.ToArray()
                };

                // Sent with true, and the packet returned by BuildFromReceived is not used, so
                // nothing from the reply reaches the caller.
                SendData(packet, MethodBase.GetCurrentMethod().Name, true);
                BuildFromReceived();
            }
        }

        /// <summary>
        /// Продажа топливных товаров по сумме
        /// </summary>
        /// <param name="productCode">Код товара</param>
        /// <param name="taxRateGroup">Налоговая группа товара</param>
        /// <param name="productNameFromMemory">Использование названия товара с внешней памяти бинарного файла(если значение parameter 6= 1), bit</param>
        /// <param name="productName">Наименование товара</param>
        /// <param name="sum">Сумма продажи</param>
        /// <param name="productPrice">Цена товара</param>
        /// <returns></returns>
        public SaleResult SaleFuelBySum(ulong productCode,
                                        TaxRateGroup taxRateGroup,
                                        bool productNameFromMemory,
                                        string productName,
                                        decimal sum,
                                        decimal productPrice)
        {
            lock (objectLock)
            {
                if (productCode > 127)
                    throw new ArgumentException($"{Properties.Resources.MaxProdId} {127.ToString()}");

                if (!productNameFromMemory && productName.Length > 75)
                    throw new ArgumentException(string.Format(Properties.Resources.LengthName, 75));

                // A zero or negative sum is refused, with the same resource message that SaleFuel
                // uses for quantity.
                if (sum <= 0)
                    throw new ArgumentException(Properties.Resources.QtyMustGrZero);

                if (sum > 167772.15m)
                    throw new ArgumentException($"{Properties.Resources.MaxAmount} {167772.15m.ToString()}");

                // The price limits match SaleFuel, since the price is packed into the same
                // two-byte field.
                if (productPrice < -327.68m)
                    throw new ArgumentException($"{Properties.Resources.MinProdPrice} {(-327.68m).ToString()}");

                if (productPrice > 327.67m)
                    throw new ArgumentException($"{Properties.Resources.MaxProdPrice} {327.67m.ToString()}");

                // The sum is packed the same way as the SaleFuel quantity, as the low three bytes
                // of the value in hundredths. Anything at or above 167772.16 is rejected above,
                // since it would not fit in three bytes.
                byte[] productSumBytes = BitConverter.GetBytes((int)(sum * 100)).Take(3).ToArray();
                // The price in hundredths becomes a two's-complement short; e.g. -1.50 becomes
                // -150 = 0xFF6A, sent as 6A FF.
                byte[] productPriceBytes = BitConverter.GetBytes((short)(productPrice * 100));
                var productPriceWithSalePriceBits = new BitArray(productPriceBytes);
                productPriceWithSalePriceBits.CopyTo(productPriceBytes, 0);

                // OR-ing 0x80 into the low code byte is the only byte that differs in form from
                // SaleFuel's packet; e.g. code 5 goes out as 0x85. The 127 limit above keeps the
                // code itself clear of that bit.
                byte productCodeByte = (byte)(BitConverter.GetBytes(productCode).Take(1).ToArray()[0] | 0x80);


                // The layout is the flagged code byte, three sum bytes, two price bytes and a
                // constant 1, under the same SetFuelSale command as SaleFuel; e.g. code 5, sum
                // 100.00, price 45.99 gives 85 10 27 00 F7 11 01.
                var parametersList = new List<byte>();
                parametersList.Add(productCodeByte);
                parametersList.AddRange(productSumBytes);
                parametersList.AddRange(productPriceBytes);
                parametersList.Add(1);

                var packet = new Packet
                {
                    No = OperationNo,
                    Code = (byte)CommandType.SetFuelSale,
                    Parameters = parametersList.ToArray()
                };

                SendData(packet, MethodBase.GetCurrentMethod().Name, false);
                // The reply is read and scaled exactly as in SaleFuel: two Int32 totals in
                // hundredths at offsets 0 and 4.
                var response = ReceiveData(8, false);

                int productAmount = BitConverter.ToInt32(response.Data, 0);
                int receiptAmount = BitConverter.ToInt32(response.Data, 4);

                return new SaleResult { ProductAmount = ((decimal)productAmount) / 100, ReceiptAmount = ((decimal)receiptAmount) / 100 };
            }
        }

        /// <summary>
        /// Печать строки комментария в слипе
        /// </summary>
        /// <param name="comment">Строка комментария</param>
        public void Comment(string comment)
        {
            lock (objectLock)
            {
                // Comments of up to 45 characters are accepted; an empty one sends just a zero
                // length byte.
                if (comment.Length > 45)
                    throw new ArgumentException(string.Format(Properties.Resources.LengthComments, 45));

                // Parameters are one byte holding the character count, followed by the encoded
                // text.
                var parametersList = new List<byte>();
                parametersList.Add((byte)comment.Length);
                parametersList.AddRange(_encoding.GetBytes(comment));

                var packet = new Packet
                {
                    No = OperationNo,
                    Code = (byte)CommandType.Comment,
                    Parameters = parametersList.ToArray()
                };

                // Sent with true, as PrintServicePrintBarcode128 and Discount are, and the reply
                // packet from BuildFromReceived is discarded.
                SendData(packet, MethodBase.GetCurrentMethod().Name, true);
                BuildFromReceived();
            }
        }

        /// <summary>
        /// Печать шрихкода ean13
        /// </summary>
        /// <param name="ean13">Ean13 строка, длина 13</param>
        public void WriteBarcodeEan13(string ean13)
        {
            lock (objectLock)
            {
                // Only the length is checked: the characters are not tested for digits and no
                // check digit is computed, so all 13 go to the printer as given.
                if (ean13 == null || ean13.Length != 13)
                    throw new ArgumentException(Properties.Resources.BarCodelength2);

                // The encoded string alone forms the parameters, with no length byte, since the
                // length is fixed at 13.
                var packet = new Packet
                {
                    No = OperationNo,
                    Code = (byte)CommandType.PrintEAN13Barcode,
                    Parameters = _encoding.GetBytes(ean13)
                };

                SendData(packet, MethodBase.GetCurrentMethod().Name, false);
                BuildFromReceived();
            }
        }

        /// <summary>
        /// Печать шрихкода code128
        /// </summary>
        /// <param name="code128">Code128 строка</param>
        public void WriteBarcodeCode128(string code128, Code128Types codeType = Code128Types.A)
        {
            lock (objectLock)
            {
                // The limit starts at 15 characters for type A and is raised to 30 below for type
                // C.
                int barcodeNumberOfSymbolsMax = 15;

                if (string.IsNullOrEmpty(code128))
                {
                    throw new ArgumentException(Properties.Resources.BarcodeEmpty);
                }
                // Only type A is held to 15 characters here; other types skip this check.
                if (code128.Length > barcodeNumberOfSymbolsMax && codeType == Code128Types.A)
                {
                    throw new ArgumentException(string.Format(Properties.Resources.BarCodelength3, barcodeNumberOfSymbolsMax));
                }

                // Type C packs two digits per byte, and 30 characters are allowed.
                if (codeType == Code128Types.C)
                    barcodeNumberOfSymbolsMax = 30;

                if (code128.Length > barcodeNumberOfSymbolsMax && codeType == Code128Types.C)
                {
                    throw new ArgumentException(string.Format(Properties.Resources.BarCodelength3, barcodeNumberOfSymbolsMax));
                }

                var parametersList = new List<byte>();

                // Type A sends a length byte and the characters as text; every other Code128Types
                // value takes the numeric branch below.
                if (codeType == Code128Types.A)
                {
                    parametersList.Add((byte)code128.Length);
                    parametersList.AddRange(_encoding.GetBytes(code128));
                }
                else
                {

                    // The parity of the digit count decides the tail: an odd count leaves one
                    // digit that cannot form a pair, and it is sent in a three-byte trailer.
                    var isEven = code128.Length % 2 == 0;

                    int arrLength;
                    // arrLength counts every byte after itself: the three fixed header bytes, one
                    // byte per digit pair, and three trailer bytes when the count is odd. For
                    // example, "123456" gives 3 + 3 = 6, and "12345" gives 2 + 6 = 8.
                    if (isEven)
                        arrLength = code128.Length / 2 + 3;
                    else
                        arrLength = ((code128.Length - 1) / 2) + 6;

                    parametersList.Add((byte)(arrLength));
                    parametersList.AddRange(new byte[] { 155, 123, 67 });


                    var remBarcodeC128EncEndLength = 0; // Остаток при кодировке
                    if (!isEven)
                    {
                        // For an odd count, the last character is parsed as a number and cut off
                        // so the rest splits evenly; a non-digit there makes Convert.ToInt32 throw
                        // FormatException.
                        remBarcodeC128EncEndLength = Convert.ToInt32(code128.Substring(code128.Length - 1));
                        code128 = code128.Substring(0, code128.Length - 1);
                    }

                    // Each part returned by SplitInParts(2) is parsed by Convert.ToByte as a
                    // decimal number, so "1234" sends the bytes 12 and 34; a non-digit part throws
                    // FormatException.
                    foreach (var splitString in code128.SplitInParts(2))
                    {
                        parametersList.Add(Convert.ToByte(splitString));
                    }
                    if (!isEven)
                    {
                        // The trailer is 123, 65 and the leftover digit as its ASCII code (48 +
                        // digit). So "12345" sends 155 123 67 12 34 123 65 53, eight bytes after
                        // the length byte 8.
                        parametersList.Add(123);
                        parametersList.Add(65);
                        parametersList.Add((byte)(48 + remBarcodeC128EncEndLength));
                    }
                }

                var packet = new Packet
                {
                    No = OperationNo,
                    Code = (byte)CommandType.PrintCode128Barcode,
                    Parameters = parametersList.ToArray()
                };

                SendData(packet, MethodBase.GetCurrentMethod().Name, false);
                BuildFromReceived();
            }
        }

        /// <summary>
        /// Очистка буфера чека
        /// </summary>
        public void ResetReceipt()
        {
            lock (objectLock)
            {
                // No parameters are sent; the packet carries only its number and command code.
                var packet = new Packet
                {
                    No = OperationNo,
                    Code = (byte)CommandType.ResetReceiptBuffer,
                    Parameters = new byte[0]
                };

                SendData(packet, MethodBase.GetCurrentMethod().Name, false);
                BuildFromReceived();
            }
        }

        /// <summary>
        /// Скидки/наценки на последнюю продажу или на весь чек
        /// </summary>
        /// <param name="discountType">Параметры скидки</param>
        /// <param name="amount">Сумма</param>
        /// <param name="comment">Коментарий</param>
        /// <param name="isDiscount">Скидка/наценка</param>
        /// <returns></returns>
        public SaleResult Discount(DiscountType discountType, decimal amount, string comment, bool isDiscount)
        {
            lock (objectLock)
            {
                // Comments of up to 25 characters pass; a longer one is refused before the
                // discount type is checked.
                if (comment.Length > 25)
                    throw new ArgumentException(string.Format(Properties.Resources.CommentLength, 25));

                byte operationCode;
                byte[] amountBytes;
                byte lengthOfComment;
                byte[] bytesCommentt;



                // The four discount types map to operation codes 0 to 3, sent as the first
                // parameter byte; any other value is refused.
                switch (discountType)
                {
                    case DiscountType.PercentForLastProduct:
                        operationCode = 0;
                        break;
                    case DiscountType.AmountForLastProduct:
                        operationCode = 1;
                        break;
                    case DiscountType.PercentForReceipt:
                        operationCode = 2;
                        break;
                    case DiscountType.AmountForReceipt:
                        operationCode = 3;
                        break;
                    default:
                        throw new ArgumentException(Properties.Resources.UnknownDiscount);
                }


                // Fixed amounts must lie between 0 and 9999999.99. In hundredths that is at most
                // 999999999 = 0x3B9AC9FF, so bit 31, overwritten below, is clear in every valid
                // amount.
                if (discountType == DiscountType.AmountForLastProduct
                    || discountType == DiscountType.AmountForReceipt)
                {
                    if (amount < 0)
                        throw new ArgumentException($"{Properties.Resources.MinAmount} {0.ToString()}");

                    if (amount > 9999999.99m)
                        throw new ArgumentException($"{Properties.Resources.MaxAmount} {9999999.99m.ToString()}");
                }
                else if (discountType == DiscountType.PercentForLastProduct
                    || discountType == DiscountType.PercentForReceipt)
                {
                    // Percentages are limited to 0 to 100, which is at most 10000 = 0x2710 in
                    // hundredths, fitting the two low bytes.
                    if (amount < 0)
                        throw new ArgumentException($"{Properties.Resources.MinPercent} {0.ToString()}");

                    if (amount > 100)
                        throw new ArgumentException($"{Properties.Resources.MaxPercent} {100.ToString()}");
                }

                // The amount is converted to hundredths and truncated toward zero; e.g. 12.5
                // percent becomes 1250.
                int amountFloat = (int)(amount * 100);

                amountBytes = BitConverter.GetBytes(amountFloat);

                // For a percentage, the top byte is overwritten with 4. Valid percentages use only
                // the two low bytes, so no value bits are lost; e.g. 1250 becomes E2 04 00 04.
                if (discountType == DiscountType.PercentForLastProduct || discountType == DiscountType.PercentForReceipt)
                    amountBytes[3] = 4;


                // BitArray bit 31 is the high bit of byte 3, set for a discount and cleared
                // otherwise. So a 12.5 percent discount goes out as E2 04 00 84, and the same
                // markup as E2 04 00 04.
                var isDiscountBits = new BitArray(amountBytes)
                {
                    [31] = isDiscount
                };
                isDiscountBits.CopyTo(amountBytes, 0);


                lengthOfComment = (byte)comment.Length;
                bytesCommentt = _encoding.GetBytes(comment);
                // The layout is the operation code, four amount bytes, the comment length byte,
                // then the encoded comment.
                var parametersList = new List<byte>();
                parametersList.Add(operationCode);
                parametersList.AddRange(amountBytes);
                parametersList.Add(lengthOfComment);
                parametersList.AddRange(bytesCommentt);

                var packet = new Packet
                {
                    No = OperationNo,
                    Code = (byte)CommandType.Discount,
                    Parameters = parametersList.ToArray()
                };

                SendData(packet, MethodBase.GetCurrentMethod().Name, true);
                var responsePacket = BuildFromReceived();

                // The reply's first four bytes hold the sale amount as a magnitude, with the sign
                // in bit 31. That bit is cleared and, when it was set, the value is negated, so 10
                // 27 00 80 reads as -100.00.
                var bits = new BitArray(responsePacket.Data.Take(4).ToArray());
                var isDiscountBit = bits[31];
                bits[31] = false;
                var responseBytes = new byte[4];
                bits.CopyTo(responseBytes, 0);
                var saleAmount = BitConverter.ToInt32(responseBytes, 0);
                if (isDiscountBit)
                {
                    saleAmount = saleAmount * -1;
                }

                // The receipt total is a plain signed Int32 in hundredths at offset 4, with no
                // flag bit removed.
                var receiptAmount = BitConverter.ToInt32(responsePacket.Data, 4);
                return new SaleResult { ProductAmount = (decimal)saleAmount / 100, ReceiptAmount = (decimal)receiptAmount / 100 };
            }
        }

        /// <summary>
        /// Запись товара
        /// </summary>
        /// <param name="programmingPassword">Пароль для доступа к программированию 2byte</param>
        /// <param name="product">Товар</param>
        public void WriteProduct(ushort programmingPassword,
                                  Product product)
        {
            lock (objectLock)
            {
                // Codes run from 1 to 281474976710655, which is 2^48 - 1, the largest value six
                // bytes can hold.
                if (product.Code < 1)
                    throw new ArgumentException($"{Properties.Resources.MinProdId} {1.ToString()}");

                if (product.Code > 281474976710655)
                    throw new ArgumentException($"{Properties.Resources.MaxProdId} {281474976710655.ToString()}");


                if (product.Name.Length > 75)
                    throw new ArgumentException(string.Format(Properties.Resources.LengthName, 75));

                // A price of 0 to 21474836.47 keeps the hundredths value within 0 to 2147483647,
                // so bit 31 is free for the return flag set below.
                if (product.Price < 0)
                    throw new ArgumentException($"{Properties.Resources.MinProdPrice} {0.ToString()}");

                if (product.Price > 21474836.47m)
                    throw new ArgumentException($"{Properties.Resources.MaxProdPrice} {21474836.47m.ToString()}");


                // QuantityDecimalPlacesCount is a byte sent as is, and only 0 to 3 pass.
                if (product.QuantityDecimalPlacesCount > 3)
                    throw new ArgumentException($"{Properties.Resources.MaxQtyDecimalPlaces} {3.ToString()}");


                // The two-byte programming password leads the parameters.
                var programmingPasswordBytes = BitConverter.GetBytes(programmingPassword);

                var productPriceTmp = (int)(product.Price * 100);
                var productPriceBytes = BitConverter.GetBytes(productPriceTmp);

                if (product.IsReturn) //продажа или возврат. Если 31 бит стоит, то это возврат
                {
                    var productPriceBits = new BitArray(productPriceBytes);
                    productPriceBits[31] = true;
                    productPriceBits.CopyTo(productPriceBytes, 0);
                }

                byte taxRateGroupByte;
                // Tax groups A to F map to 0x80 to 0x85; ReadProduct accepts these values and the
                // same values with bit 7 clear.
                switch (product.TaxRateGroup)
                {
                    case TaxRateGroup.A:
                        taxRateGroupByte = 0x80;
                        break;
                    case TaxRateGroup.B:
                        taxRateGroupByte = 0x81;
                        break;
                    case TaxRateGroup.C:
                        taxRateGroupByte = 0x82;
                        break;
                    case TaxRateGroup.D:
                        taxRateGroupByte = 0x83;
                        break;
                    case TaxRateGroup.E:
                        taxRateGroupByte = 0x84;
                        break;
                    case TaxRateGroup.F:
                        taxRateGroupByte = 0x85;
                        break;

                    default:
                        throw new ArgumentException(Properties.Resources.UnknownTaxGroup + " " + product.TaxRateGroup.ToString());
                }


                // The low six bytes of the code hold any value allowed above; e.g. 300 becomes 2C
                // 01 00 00 00 00.
                var productCodeBytes = BitConverter.GetBytes(product.Code).Take(6).ToArray();

                // The layout is the password, decimal places, price, tax group byte, name length,
                // name bytes, and finally the six code bytes; an empty name sends only its zero
                // length byte.
                var parametersList = new List<byte>();
                parametersList.AddRange(programmingPasswordBytes);
                parametersList.Add(product.QuantityDecimalPlacesCount);
                parametersList.AddRange(productPriceBytes);
                parametersList.Add(taxRateGroupByte);
                parametersList.Add((byte)product.Name.Length);
                if (product.Name.Length > 0)
                {
                    parametersList.AddRange(_encoding.GetBytes(product.Name));
                }
                parametersList.AddRange(productCodeBytes);

                var packet = new Packet
                {
                    No = OperationNo,
                    Code = (byte)CommandType.SetProductPrice,
                    Parameters = parametersList.ToArray()
                };

                SendData(packet, MethodBase.GetCurrentMethod().Name, false);
                BuildFromReceived();
            }
        }

        /// <summary>
        /// Запись топливного товара
        /// </summary>
        /// <param name="programmingPassword">Пароль для доступа к программированию</param>
        /// <param name="product">Топливный товар</param>
        public void WriteProductFuel(ushort programmingPassword,
                                      Product product)
        {
            lock (objectLock)
            {
                if (product.Code < 1)
                    throw new ArgumentException($"{Properties.Resources.MinProdId} {1.ToString()}");

                // Fuel product codes are limited to 1 to 255 because only one code byte is sent,
                // unlike the six bytes in WriteProduct.
                if (product.Code > 255)
                    throw new ArgumentException($"{Properties.Resources.MaxProdId} {255.ToString()}");

                if (product.Name.Length > 75)
                    throw new ArgumentException(string.Format(Properties.Resources.LengthName, 75));

                if (product.Price < 0)
                    throw new ArgumentException($"{Properties.Resources.MinProdPrice} {0.ToString()}");

                if (product.Price > 21474836.47m)
                    throw new ArgumentException($"{Properties.Resources.MaxProdPrice} {21474836.47m.ToString()}");


                if (product.QuantityDecimalPlacesCount > 3)
                    throw new ArgumentException($"{Properties.Resources.MaxQtyDecimalPlaces} {3.ToString()}");

                var programmingPasswordBytes = BitConverter.GetBytes(programmingPassword);

                byte taxRateByte;

                switch (product.TaxRateGroup)
                {
                    case TaxRateGroup.A:
                        taxRateByte = 0x80;
                        break;
                    case TaxRateGroup.B:
                        taxRateByte = 0x81;
                        break;
                    case TaxRateGroup.C:
                        taxRateByte = 0x82;
                        break;
                    case TaxRateGroup.D:
                        taxRateByte = 0x83;
                        break;
                    case TaxRateGroup.E:
                        taxRateByte = 0x84;
                        break;
                    case TaxRateGroup.F:
                        taxRateByte = 0x85;
                        break;

                    default:
                        throw new ArgumentException(Properties.Resources.UnknownTaxGroup + " " + product.TaxRateGroup.ToString());
                }


                byte productCodeByte = BitConverter.GetBytes(product.Code).Take(1).ToArray()[0];



                // The layout is the password, code byte, tax group byte, name length, name bytes,
                // and a measure byte: 0 for FuelMeasure.Liter and 1 for any other value.
                var parametersList = new List<byte>();
                parametersList.AddRange(programmingPasswordBytes);
                parametersList.Add(productCodeByte);
                parametersList.Add(taxRateByte);
                parametersList.Add((byte)product.Name.Length);
                if (product.Name.Length > 0)
                {
                    parametersList.AddRange(_encoding.GetBytes(product.Name));
                }

                if (product.FuelMeasure == FuelMeasure.Liter)
                    parametersList.Add(0);
                else
                    parametersList.Add(1);


                var packet = new Packet
                {
                    No = OperationNo,
                    Code = (byte)CommandType.SetFuelProductParameters,
                    Parameters = parametersList.ToArray()
                };

                SendData(packet, MethodBase.GetCurrentMethod().Name, false);
                BuildFromReceived();
            }

        }

        /// <summary>
        /// Публичный метод для чтения продукта на кассу
        /// </summary>
        /// <param name="productCode">Код товара (1-281474976710655)</param>
        /// <returns>Товар</returns>
        public Product ReadProduct(ulong productCode)
        {
            lock (objectLock)
            {
                // The range is the same 1 to 2^48 - 1 as in WriteProduct, since the request
                // carries the code as six bytes.
                if (productCode < 1)
                    throw new ArgumentException($"{Properties.Resources.MinProdId} {1.ToString()}");

                if (productCode > 281474976710655)
                    throw new ArgumentException($"{Properties.Resources.MaxProdId} {281474976710655.ToString()}");


                var productCodeBytes = BitConverter.GetBytes(productCode).Take(6).ToArray();




                var packet = new Packet
                {
                    No = OperationNo,
                    Code = (byte)CommandType.GetProductInformation,
                    Parameters = productCodeBytes
                };

                SendData(packet, MethodBase.GetCurrentMethod().Name, false);

                // The reply's Data holds the product record decoded below, with every field after
                // the name placed relative to the name length.
                var recievePacket = BuildFromReceived();
                var product = new Product();

                product = new Product();
                // The code is copied from the request, not read from the reply.
                product.Code = productCode;



                // The first reply byte packs two fields: bit 7 is the return flag and bits 0 to 6
                // are the name length, so 0x85 means a return with a five-byte name.
                var qqq = new BitArray(new byte[] { recievePacket.Data[0] });
                product.IsReturn = qqq[7];
                qqq[7] = false;
                var nameLengthBytes = new byte[1];
                qqq.CopyTo(nameLengthBytes, 0);

                var lengthOfName = Convert.ToInt32(nameLengthBytes[0]);
                var tmpArray = new byte[lengthOfName];
                // The name occupies bytes 1 to lengthOfName. Later fields sit at offsets counted
                // from 1 + lengthOfName, and a reply too short for them makes these reads throw.
                Buffer.BlockCopy(recievePacket.Data, 1, tmpArray, 0, lengthOfName);
                product.Name = _encoding.GetString(tmpArray);

                // The decimal places sit at offset 4 + lengthOfName, after the three quantity
                // bytes, but are read first because they scale both quantities.
                product.QuantityDecimalPlacesCount = recievePacket.Data.Skip(1 + lengthOfName + 3).Take(1).First();

                var quantityBytesTmp = new byte[4];
                // The three quantity bytes are zero-extended to an Int32 and divided by 10 to the
                // power of the decimal places; e.g. raw 12345 with 3 places gives 12.345.
                Array.Copy(recievePacket.Data.Skip(1 + lengthOfName).Take(3).ToArray(),
                    quantityBytesTmp, 3);
                var quantity = BitConverter.ToInt32(quantityBytesTmp, 0);
                product.SaleQuantity = ((double)quantity / Math.Pow(10, product.QuantityDecimalPlacesCount));

                // The price is a signed Int32 in hundredths at offset 5 + lengthOfName.
                var priceTmp = recievePacket.Data.Skip(1 + lengthOfName + 3 + 1).Take(4).ToArray();
                product.Price = ((decimal)BitConverter.ToInt32(priceTmp, 0)) / 100;

                var taxRateGroupByte = recievePacket.Data.Skip(1 + lengthOfName + 3 + 1 + 4).Take(1).First();
                // The tax group byte at offset 9 + lengthOfName may be 0 to 5 or 0x80 to 0x85; any
                // other byte raises a plain Exception rather than an ArgumentException.
                switch (taxRateGroupByte)
                {
                    case 0x0:
                    case 0x80:
                        product.TaxRateGroup = TaxRateGroup.A;
                        break;
                    case 0x1:
                    case 0x81:
                        product.TaxRateGroup = TaxRateGroup.B;
                        break;
                    case 0x2:
                    case 0x82:
                        product.TaxRateGroup = TaxRateGroup.C;
                        break;
                    case 0x3:
                    case 0x83:
                        product.TaxRateGroup = TaxRateGroup.D;
                        break;
                    case 0x4:
                    case 0x84:
                        product.TaxRateGroup = TaxRateGroup.E;
                        break;
                    case 0x5:
                    case 0x85:
                        product.TaxRateGroup = TaxRateGroup.F;
                        break;

                    default:
                        throw new Exception(Properties.Resources.UnknownTaxGroup + " " + taxRateGroupByte.ToString());
                }


                // The five sale-sum bytes at offset 10 + lengthOfName are zero-extended to 64
                // bits, so the sum is never negative; e.g. 40 42 0F 00 00 is 1000000, returned as
                // 10000.00.
                var summaTmp = new byte[8];
                Array.Copy(recievePacket.Data.Skip(1 + lengthOfName + 3 + 1 + 4 + 1).Take(5).ToArray(),
                    summaTmp, 5);
                var summa = BitConverter.ToInt64(summaTmp, 0);
                product.SaleAmount = ((decimal)summa) / 100;


                var returnQuantityTmp = new byte[4];
                // The return quantity takes three bytes at offset 15 + lengthOfName and is scaled
                // by the same decimal places as the sale quantity.
                Array.Copy(recievePacket.Data.Skip(1 + lengthOfName + 3 + 1 + 4 + 1 + 5).Take(3).ToArray(),
                    returnQuantityTmp, 3);
                var returnQuantity = BitConverter.ToInt32(returnQuantityTmp, 0);
                product.ReturnQuantity = ((double)returnQuantity / Math.Pow(10, product.QuantityDecimalPlacesCount));


                var returnSummaTmp = new byte[8];
                // The byte at offset 18 + lengthOfName is stepped over, and the return sum is the
                // five bytes from offset 19 + lengthOfName, read like the sale sum; the reply
                // therefore spans 24 + lengthOfName bytes.
                Array.Copy(recievePacket.Data.Skip(1 + lengthOfName + 3 + 1 + 4 + 1 + 5 + 3 + 1).Take(5).ToArray(),
                    returnSummaTmp, 5);
                var returnSumma = BitConverter.ToInt64(returnSummaTmp, 0);
                product.ReturnAmount = ((decimal)returnSumma) / 100;

                return product;
            }
        }
    }
}
