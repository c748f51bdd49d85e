/*
 * Carries a printer failure as an exception, with optional sent and received bytes, an error code,
 * one PrinterErrors value and a list of them.
 */
using ZenmeTia.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenmeTia.Domain
    {
    public class PrinterException : Exception
        {
        /// <summary>
        /// A null byte list is skipped and the property stays null; a non-null list is stored by
        /// reference, not copied, so later changes to it show up here.
        /// </summary>
        public PrinterException(string message, List<byte> sendBytes = null, List<byte> reciveBytes = null) : base(message)
            {
            if (sendBytes != null)
                SendBytes = sendBytes;
            if (reciveBytes != null)
                ReciveBytes = reciveBytes;
            }

        public List<PrinterErrors> ListPrinterErrors = new List<PrinterErrors>();
        public int ErrorCode { get; set; }
        public PrinterErrors PrinterErrors { get; set; }
        private List<byte> SendBytes { get; set; }
        private List<byte> ReciveBytes { get; set; }

        /// <summary>
        /// Bytes are shown as hyphenated hex, e.g. {0x0A, 0xFF} gives "0A-FF"; no bytes give an
        /// empty string.
        /// </summary>
        public string SendBytes_b => SendBytes == null ? string.Empty : BitConverter.ToString(SendBytes.ToArray());
        public string ReciveBytes_b => ReciveBytes == null ? string.Empty : BitConverter.ToString(ReciveBytes.ToArray());

        /// <summary>
        /// Joins the enum names with newlines; an empty list gives an empty string.
        /// </summary>
        public string GetListPrinterErrors => string.Join(
            Environment.NewLine, ListPrinterErrors.Select(x => x.ToString()).ToArray());
        }
    }
