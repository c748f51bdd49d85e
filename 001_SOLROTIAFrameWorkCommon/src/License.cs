/*
 * Generates and checks 25-character license keys for an application. The MD5 hash of ApplicationId
 * plus Key1 is spread into bits, and a 16-bit individual code and an 8-bit CRC are written into
 * fixed bit positions. The bits are then written out five at a time as characters of B32Map.
 * GetLicenseKey produces such a key, CheckLicenseKey rebuilds the expected key with code 0 and
 * compares it with Sn, and ExtractCode reads the code back out of Key1 after the same comparison.
 * Base32Enc, Base32Dec, Base32Compare and ExtractCodeBits share one layout: bit j of byte i sits
 * at position i*8+j, and _codeBits and _crcBits name the reserved positions.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SOLROTIA.FrameWork.Common
{
    /// <summary>
    /// The three string properties are the only state; every check rereads them, so changing
    /// ApplicationId, Key1 or Sn changes later results.
    /// </summary>
    public class License
    {
        private string _applicationId;
        private string _key1;
        private string _sn;
        /// <summary>
        /// A character's zero-based index in this 32-symbol alphabet is its 5-bit value, so "0" is
        /// 0 and the last character is 31; Base32Dec decodes any character not found here,
        /// lowercase letters included, as 31.
        /// </summary>
        private const string B32Map = "0123456789ABCDEFGHJKLMNPRSTVWXYZ";
        /// <summary>
        /// Bit positions in the key layout that carry the 16-bit individual code; entry i holds bit
        /// i of the code.
        /// </summary>
        private readonly int[] _codeBits = {0x37, 0x4c, 0x02, 0x5a, 0x45, 0x14, 0x09, 0x0d, 0x68, 0x1b, 0x29, 0x3e, 0x53, 0x22, 0x61, 0x30};
        /// <summary>
        /// Bit positions that hold the CRC8 of all other bits; entry i holds bit i of the CRC byte.
        /// </summary>
        private readonly int[] _crcBits = {0x0a, 0x58, 0x03, 0x18, 0x47, 0x5d, 0x64, 0x2d};

        #region "Properties"
        public string ApplicationId
        {
            get
            {
                return _applicationId;
            }
            set
            {
                _applicationId = value;
            }
        }

        public string Key1
        {
            get
            {
                return _key1;
            }
            set
            {
                _key1 = value;
            }
        }

        public string Sn
        {
            get
            {
                return _sn;
            }
            set
            {
                _sn = value;
            }
        }

        /// <summary>
        /// Recomputed on every read; 0 whenever Key1 fails the comparison in ExtractCode.
        /// </summary>
        public ushort Code
        {
            get
            {
                return ExtractCode();
            }
        }
#endregion
        #region "Public functions"
        public License(string appId, string key1, string sn)
        {
            ApplicationId = appId;
            Key1 = key1;
            Sn = sn;
        }
        /// <summary>
        /// Zeigt den Registrierungsdialog an. 
        /// Im Register Dialog wird die Registierung online gestartet
        /// nachdem dort ein geprüfter SN übertragen wird die entsprechende Prüfung aufgerufen.
        /// Erst nach der Prüfung wird das Ergebuis wieder zurückgegeben.
        /// </summary>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
       public bool Register(CultureInfo cultureInfo = null)
        {
            // Messages in the dialog and the message boxes fall back to the calling thread's
            // culture.
            if (cultureInfo == null)
                cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
            Register reg = new Register(this, cultureInfo);
            var dlgResult = reg.ShowDialog();
            if (dlgResult == DialogResult.OK)
            {
                // Only an OK result copies the serial from the dialog's license object; otherwise
                // Sn keeps its previous value.
                Sn = reg.Lic.Sn;
                if (CheckLicenseKey())
                    Interaction.MsgBox(Common.Util.GetResLang(() => SOLROTIA.FrameWork.Common.My.Resources.Language.License_Register_Ok, cultureInfo), MsgBoxStyle.OkOnly, "SOLROTIA Software");
                else
                    Interaction.MsgBox(Common.Util.GetResLang(() => SOLROTIA.FrameWork.Common.My.Resources.Language.License_Register_Failed, cultureInfo), MsgBoxStyle.OkOnly, "SOLROTIA Software");
            }
            // Checked again so the return value reflects the current Sn whether or not the dialog
            // was confirmed.
            return CheckLicenseKey();
        }

        public void ShowRegisterWebsite()
        {
            var url = new UrlBuilder("http", "www.vendor-portal.example/downloads/download2.asp");
            url.AddQuery("SOLROTIA_APP", ApplicationId);
            url.AddQuery("SOLROTIA_KEYHOLE", Key1);
            // Passing the URL string to Process.Start opens it with the system's default handler.
            System.Diagnostics.Process.Start(url.ToString());
        }

        public static string GetComputerSid()
        {
            var computer = new System.DirectoryServices.DirectoryEntry(string.Format("WinNT://{0},Computer", Environment.MachineName));
            // Reads the SID of the first child entry of the local computer and keeps only its
            // account domain part.
            var sid = computer.Children.Cast<System.DirectoryServices.DirectoryEntry>().First().InvokeGet("objectSID") as byte[];
            var securityIdentifier = new System.Security.Principal.SecurityIdentifier(sid, 0);
            string machineSid = securityIdentifier.AccountDomainSid.Value;
            // Keeps the last three dash-separated fields and appends each as uppercase hex without
            // padding, e.g. a field "1000" becomes "3E8".
            var sids = Strings.Split(machineSid, "-", -1, CompareMethod.Text);
            machineSid = "";
            for (var i = sids.GetUpperBound(0) - 2; i <= sids.GetUpperBound(0); i++)
                machineSid += Conversion.Hex(Conversions.ToULong(sids[i]));
            return machineSid;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public string GetLicenseKey(string pwd, ushort individualCode = 0)
        {
            // Returns an empty string unless the caller passes the fixed password.
            if (pwd != "<LICENSE_KEY_PASSWORD>")
                return string.Empty;

            var tag = ApplicationId + Key1;

            if (string.IsNullOrEmpty(tag))
                return "";

            byte[] hash = MD5Hash(tag);
            // Unlike CheckLicenseKey, the caller's individualCode is embedded into the key here.
            string key = Base32Enc(hash, individualCode);
            return FormatKeyCode(key);
        }

        public bool CheckLicenseKey()
        {
            var tag = ApplicationId + Key1;
            if (string.IsNullOrEmpty(tag))
                return false;
            if (string.IsNullOrEmpty(Sn))
                return false;
            // A key must hold exactly 25 characters once dashes are removed, which is 5 groups of
            // 5 as FormatKeyCode produces.
            if (Sn.Replace("-", "").Length != 25)
                return false;
            // The expected key is built exactly as GetLicenseKey would with code 0, then decoded;
            // since Base32Compare clears the code bits, a key issued with any individual code
            // still matches.
            byte[] buffer1 = Base32Dec(FormatKeyCode(Base32Enc(MD5Hash(tag), 0)).Replace("-", ""));
            byte[] buffer2 = Base32Dec(Sn.Replace("-", ""));

            return Base32Compare (buffer1, buffer2);
        }

        #endregion

        #region "Private functions"
        /// <summary>
        /// Returns 0 when the tag or Key1 is empty, when Key1 is not 25 characters without dashes,
        /// or when it fails Base32Compare; otherwise returns the code bits decoded from Key1.
        /// </summary>
        private ushort ExtractCode()
        {
            var tag = ApplicationId + Key1;
            if (string.IsNullOrEmpty(tag))
                return 0;
            if (string.IsNullOrEmpty(Key1))
                return 0;
            if (Key1.Replace("-", "").Length != 25)
                return 0;
            var buffer1 = Base32Dec(FormatKeyCode(Base32Enc(MD5Hash(tag), 0)).Replace("-", ""));
            byte[] buffer2 = Base32Dec(Strings.Replace(Key1, "-", "", 1, -1, CompareMethod.Text));
            if (Base32Compare(buffer1, buffer2))
                return ExtractCodeBits(buffer2);
            return 0;
        }
        private string FormatKeyCode(string key)
        {
            // Keeps 25 of the 26 characters from Base32Enc and puts a dash before every fifth, so
            // "ABCDEFGHJK…" becomes "ABCDE-FGHJK-…", 29 characters in all.
            key = Strings.Left(key, 25);
            var retStr = "";
            for (var i = 0; i <= key.Length - 1; i++)
            {
                if (i % 5 == 0 & i > 0)
                    retStr += "-";
                retStr += Strings.Mid(key, i + 1, 1);
            }
            return retStr;
        }

        private byte[] MD5Hash(string text)
        {
            var md5 = new MD5CryptoServiceProvider();
            // ASCII encoding turns non-ASCII characters into '?', so tags differing only in such
            // characters hash alike.
            byte[] Bytes = ASCIIEncoding.ASCII.GetBytes(text);
            return md5.ComputeHash(Bytes);
        }

        private ushort ExtractCodeBits(byte[] buffer)
        {
            // A 16-byte buffer gives 129 entries; the extra last entry stays false.
            var bits = new bool[buffer.Length * 8 + 1];
            for (var i = buffer.GetLowerBound(0); i <= buffer.GetUpperBound(0); i++)
            {
                for (var j = 0; j <= 7; j++)
                {
                    var bitPosition = i * 8 + j;
                    bits[bitPosition] = ((int)buffer[i] & (int)(Math.Round(Math.Pow(2, j)) / Math.Round(1.0))) > 0;
                }
            }

            ushort byteValue = 0;
            // Bit i of the result is set from position _codeBits[i], giving a value from 0 to
            // 65535.
            for (var i = _codeBits.GetLowerBound(0); i <= _codeBits.GetUpperBound(0); i++)
            {
                if (bits[_codeBits[i]])
                    byteValue |= (ushort)(Math.Round(Math.Pow(2, i)) / Math.Round(1.0));
            }
            return byteValue;
        }

        private bool Base32Compare(byte[] buffer1, byte[] buffer2)
        {
            // The loop runs over buffer1's bounds, so buffer2 must be at least as long as buffer1.
            var bits1 = new bool[buffer1.Length * 8 + 1];
            var bits2 = new bool[buffer2.Length * 8 + 1];
            for (var i = buffer1.GetLowerBound(0); i <= buffer1.GetUpperBound(0);i++)
            {
                for (var j = 0; j <= 7; j++)
                {
                    var bitPosition = i*8 + j;
                    bits1[bitPosition] = ((int) buffer1[i] & (int) (Math.Round(Math.Pow(2, j)) / Math.Round(1.0))) > 0;
                    bits2[bitPosition] = ((int) buffer2[i] & (int) (Math.Round(Math.Pow((2), j)) / Math.Round(1.0))) > 0;
                }
            }
            // Clearing the code bits in both keeps the individual code out of the comparison.
            for (var i = _codeBits.GetLowerBound(0);i <= _codeBits.GetUpperBound(0);i++)
            {
                bits1[_codeBits[i]] = false;
                bits2[_codeBits[i]] = false;
            }
            for (var i = _crcBits.GetLowerBound(0);i <= _crcBits.GetUpperBound(0);i++)
            {
                bits1[_crcBits[i]] = false;
                bits2[_crcBits[i]] = false;
            }
            // The CRC is recomputed from the remaining bits of each key and written back into its
            // CRC positions before the bitwise comparison.
            byte crc1 = CRC8(bits1);
            byte crc2 = CRC8(bits2);
            for (var i = _crcBits.GetLowerBound(0);i <= _crcBits.GetUpperBound(0);i++)
            {
                bits1[_crcBits[i]] = ((int) crc1 & (int) (Math.Round(Math.Pow(2, i)) / Math.Round(1.0))) > 0;
                bits2[_crcBits[i]] = ((int) crc2 & (int) (Math.Round(Math.Pow(2, i)) / Math.Round(1.0))) > 0;
            }
            for (var i = bits1.GetLowerBound(0);i <= bits1.GetUpperBound(0);i++)
            {
                if (bits1[i] != bits2[i])
                    return false;
            }
            return true;
        }

        private string Base32Enc(byte[] buffer, ushort individualCode)
        {
            var s = "";
            // Same layout as the other bit expansions: 16 MD5 bytes become positions 0 to 127,
            // plus a false position 128.
            var bits = new bool[buffer.Length * 8 + 1];
            for (var i = buffer.GetLowerBound(0);i <= buffer.GetUpperBound(0);i++)
            {
                for (var j = 0; j <= 7; j++)
                {
                    var bitPosition = i*8 + j;
                    bits[bitPosition] = ((int) buffer[i] & (int) (Math.Round(Math.Pow(2, j)) / Math.Round(1.0))) > 0;
                }
            }
            for (var i = _codeBits.GetLowerBound(0);i <= _codeBits.GetUpperBound(0);i++)
            {
                // For example, individualCode 5 sets positions _codeBits[0] and _codeBits[2] and
                // clears the other fifteen.
                bits[_codeBits[i]] = ((int) individualCode & (int) (Math.Round(Math.Pow(2, i)) / Math.Round(1.0))) > 0;
            }
            // CRC positions are zeroed first so the CRC covers every other bit, including the
            // embedded code.
            for (var i = _crcBits.GetLowerBound(0);i <= _crcBits.GetUpperBound(0);i++)
            {
                bits[_crcBits[i]] = false;
            }
            var crc = CRC8(bits);
            for (var i = _crcBits.GetLowerBound(0);i <= _crcBits.GetUpperBound(0);i++)
            {
                bits[_crcBits[i]] = ((int) crc & (int) (Math.Round(Math.Pow(2, i)) / Math.Round(1.0))) > 0;
            }

            // Groups of five bits become one character, first bit most significant; 129 bits give
            // 26 characters, and the last group pads bits 125 to 128 with zero. For example, bits
            // 1,0,1,1,0 give 22, and Mid with the 1-based index 23 returns "N".
            for (var i = bits.GetLowerBound(0);i <= bits.GetUpperBound(0); i += 5)
            {
                uint val = 0;
                for (byte j = 0; j <= 4; j++)
                {
                    if (i + j <= bits.GetUpperBound(0) && bits[i + j])
                        val |= (uint)(Math.Round(Math.Pow(2, 4 - j)) / Math.Round(1.0));
                }
                s += Strings.Mid(B32Map, checked((int)(val + 1)), 1);
            }

            return s;
        }

        private byte[] Base32Dec(string base32Text)
        {
            var bits = new bool[(base32Text.Length * 5) + 1];
            for (var i = 1; i <= base32Text.Length; i++)
            {
                // InStr is 1-based and returns 0 when the character is missing, so val is -1 and
                // all five bits come out set.
                long val = Strings.InStr(1, B32Map, Strings.Mid(base32Text, i, 1), CompareMethod.Binary) - 1;
                for (var j = 0; j <= 4; j++)
                {
                    checked
                        {
                            // Writes the bits most significant first, which reverses the grouping
                            // done in Base32Enc.
                            bits[(i - 1) * 5 + (4 - j)] = (val & (long) (Math.Round(Math.Pow(2, j)) / Math.Round(1.0))) > 0;
                        }
                }
            }

            // For 25 characters this is ceiling(125 / 8) = 16 bytes, the length of an MD5 hash.
            var buffer = new byte[(int)Math.Round(Math.Ceiling(base32Text.Length * 5 / 8d) - 1d) + 1];
            // Packs each eight bits back into a byte with the first bit least significant; the
            // last group starts at 120 and reads only up to position 125, leaving the top bits
            // zero.
            for (var i = bits.GetLowerBound(0);i <= bits.GetUpperBound(0);i += 8)
            {
                var val = 0;
                for (var  j = 0;  j <= 7;  j++)
                {
                    if (i + j <= bits.GetUpperBound(0) && bits[i + j])
                        val |= (int)(Math.Round(Math.Pow(2, j)) / Math.Round(1.0));
                }
                checked { buffer[(int)Math.Round(Conversion.Int(i / 8.0))] = (byte)val; }
            }

            return buffer;
        }

        private byte CRC8(bool[] data)
        {
            // The table is rebuilt on every call by shifting each byte left eight times and XORing
            // with 0x7 whenever the top bit was set.
            var crcTable = new byte[256];
            int crc;
            ushort i = 0;
            do
            {
                crc = i;
                ushort j = 0;
                do
                {
                    if ((crc & 0x80) != 0)
                    {
                        crc = (crc << 1) ^ 0x7;
                        crc = crc & 0xFF;
                    }
                    else
                    {
                        crc = (crc << 1);
                    }

                    j = (ushort)(j + 1);
                } while (j <= 7);

                crcTable[i] = (byte)crc;
                i = (ushort)(i + 1);
            } while (i <= 0xff);

            byte byteValue = 0;
            // Packs each run of eight flags into a byte, first flag least significant, and folds
            // it into the running CRC, which starts at 0. A 129-entry array gives 17 bytes, the
            // last holding only data[128].
            for (var l = 0; l <= data.Length - 1; l += 8)
            {
                byte k = 0;
                var j = 0;
                do
                {
                    if (l + j <= data.Length - 1 && data[l + j])
                        k |= (byte)(Math.Round(Math.Pow(2, j)) / Math.Round(1.0));
                    j++;
                } while (j <= 7);

                byteValue = crcTable[byteValue ^ k];
            }
            return byteValue;
        }
#endregion
    }
}
