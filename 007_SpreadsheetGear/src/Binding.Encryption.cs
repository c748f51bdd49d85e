using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

/// <summary>
/// A package saved with a password: a compound document holding the encryption parameters
/// (EncryptionInfo) and the encrypted package (EncryptedPackage). Packages are read in the agile
/// (AES, SHA-512) and the standard (AES-ECB, SHA-1) form and written in the agile form.
/// </summary>
internal partial class Binding
{
	private const string EncryptionNamespace = "http://schemas.microsoft.com/office/2006/encryption";
	private const string PasswordEncryptorNamespace = "http://schemas.microsoft.com/office/2006/keyEncryptor/password";

	/// <summary>
	/// The password used when the workbook was saved to be read only, without one of its own.
	/// </summary>
	private const string DefaultPassword = "VelvetSweatshop";

	private const int SegmentLength = 4096;

	private const int SpinCount = 100000;

	private static readonly byte[] VerifierInputBlock = { 0xFE, 0xA7, 0xD2, 0x76, 0x3B, 0x4B, 0x9E, 0x79 };
	private static readonly byte[] VerifierHashBlock = { 0xD7, 0xAA, 0x0F, 0x6D, 0x30, 0x61, 0x34, 0x4E };
	private static readonly byte[] KeyValueBlock = { 0x14, 0x6E, 0x0B, 0xE7, 0xAB, 0xAC, 0xD0, 0xD6 };
	private static readonly byte[] HmacKeyBlock = { 0x5F, 0xB2, 0xAD, 0x01, 0x0C, 0xB9, 0xE1, 0xF6 };
	private static readonly byte[] HmacValueBlock = { 0xA0, 0x67, 0x7F, 0x02, 0xB2, 0x2C, 0x84, 0x33 };

	/// <summary>
	/// The package encrypted into a compound document (its EncryptionInfo and EncryptedPackage
	/// streams), decrypted with the password of the open; null when there is no package.
	/// </summary>
	internal static Binding ᜀ(CompoundFile file, StorageEntry encryptionInfo, CalcEngine workbookSet)
	{
		StorageEntry encrypted = file.ᜁ("EncryptedPackage", 0);
		if (encrypted == null)
		{
			return null;
		}
		CalcState state = workbookSet.passwordContext;
		string password = state != null ? state.GetPassword() : null;
		byte[] package = Decrypt(encryptionInfo.GetData(), encrypted.GetData(), password ?? DefaultPassword);
		if (package == null)
		{
			throw new IOException(password == null ? "The workbook is protected by a password." : "The password is not valid.");
		}
		return new Binding(workbookSet, new MemoryStream(package));
	}

	/// <summary>
	/// The package, or null when the password does not open it.
	/// </summary>
	private static byte[] Decrypt(byte[] info, byte[] encrypted, string password)
	{
		if (info.Length < 8 || encrypted.Length < 8)
		{
			ThrowInvalidPackage();
		}
		int major = BitConverter.ToUInt16(info, 0);
		int minor = BitConverter.ToUInt16(info, 2);
		long size = BitConverter.ToInt64(encrypted, 0);
		if (size < 0 || size > encrypted.Length - 8)
		{
			ThrowInvalidPackage();
		}
		if (major == 4 && minor == 4)
		{
			return DecryptAgile(info, encrypted, password, (int)size);
		}
		if ((major == 3 || major == 4) && minor == 2)
		{
			return DecryptStandard(info, encrypted, password, (int)size);
		}
		throw new IOException("Unsupported encryption.");
	}

	#region agile encryption

	private static byte[] DecryptAgile(byte[] info, byte[] encrypted, string password, int size)
	{
		XmlDocument document = new XmlDocument();
		document.XmlResolver = null;
		document.Load(new MemoryStream(info, 8, info.Length - 8));
		XmlNamespaceManager names = new XmlNamespaceManager(document.NameTable);
		names.AddNamespace("e", EncryptionNamespace);
		names.AddNamespace("p", PasswordEncryptorNamespace);
		XmlElement keyData = (XmlElement)document.SelectSingleNode("/e:encryption/e:keyData", names);
		XmlElement key = (XmlElement)document.SelectSingleNode("/e:encryption/e:keyEncryptors/e:keyEncryptor/p:encryptedKey", names);
		if (keyData == null || key == null || keyData.GetAttribute("cipherAlgorithm") != "AES" || key.GetAttribute("cipherAlgorithm") != "AES")
		{
			throw new IOException("Unsupported encryption.");
		}
		string hashName = key.GetAttribute("hashAlgorithm");
		byte[] salt = Convert.FromBase64String(key.GetAttribute("saltValue"));
		int keyLength = int.Parse(key.GetAttribute("keyBits")) / 8;
		int blockSize = int.Parse(key.GetAttribute("blockSize"));
		byte[] hash = PasswordHash(hashName, salt, password, int.Parse(key.GetAttribute("spinCount")));
		byte[] input = Crypt(false, CipherMode.CBC, BlockKey(hashName, hash, VerifierInputBlock, keyLength), Sized(salt, blockSize), Convert.FromBase64String(key.GetAttribute("encryptedVerifierHashInput")));
		byte[] expected = Crypt(false, CipherMode.CBC, BlockKey(hashName, hash, VerifierHashBlock, keyLength), Sized(salt, blockSize), Convert.FromBase64String(key.GetAttribute("encryptedVerifierHashValue")));
		byte[] actual = Hash(hashName, Sized(input, salt.Length));
		for (int i = 0; i < actual.Length; i++)
		{
			if (i >= expected.Length || actual[i] != expected[i])
			{
				return null;
			}
		}
		byte[] secret = Sized(Crypt(false, CipherMode.CBC, BlockKey(hashName, hash, KeyValueBlock, keyLength), Sized(salt, blockSize), Convert.FromBase64String(key.GetAttribute("encryptedKeyValue"))), int.Parse(keyData.GetAttribute("keyBits")) / 8);
		return CryptSegments(false, keyData.GetAttribute("hashAlgorithm"), secret, Convert.FromBase64String(keyData.GetAttribute("saltValue")), int.Parse(keyData.GetAttribute("blockSize")), encrypted, 8, size);
	}

	/// <summary>
	/// Saves the package bytes encrypted with the password: AES-256 in CBC mode, keys from SHA-512
	/// over 100000 rounds, the package in segments of 4096 bytes, with the integrity check.
	/// </summary>
	internal static void SaveEncrypted(byte[] package, string password, Stream stream)
	{
		RandomNumberGenerator random = RandomNumberGenerator.Create();
		byte[] keySalt = new byte[16];
		byte[] passwordSalt = new byte[16];
		byte[] secret = new byte[32];
		byte[] verifier = new byte[16];
		byte[] hmacKey = new byte[64];
		random.GetBytes(keySalt);
		random.GetBytes(passwordSalt);
		random.GetBytes(secret);
		random.GetBytes(verifier);
		random.GetBytes(hmacKey);
		const string hashName = "SHA512";
		byte[] hash = PasswordHash(hashName, passwordSalt, password, SpinCount);

		byte[] encrypted = CryptSegments(true, hashName, secret, keySalt, 16, package, 0, package.Length);
		byte[] packageStream = new byte[8 + encrypted.Length];
		BitConverter.GetBytes((long)package.Length).CopyTo(packageStream, 0);
		encrypted.CopyTo(packageStream, 8);
		byte[] hmacValue = new HMACSHA512(hmacKey).ComputeHash(packageStream);

		MemoryStream info = new MemoryStream();
		info.Write(new byte[] { 4, 0, 4, 0, 0x40, 0, 0, 0 }, 0, 8);
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Encoding = new UTF8Encoding(false);
		using (XmlWriter xml = XmlWriter.Create(info, settings))
		{
			xml.WriteStartDocument(true);
			xml.WriteStartElement("encryption", EncryptionNamespace);
			xml.WriteAttributeString("xmlns", "p", null, PasswordEncryptorNamespace);
			xml.WriteStartElement("keyData", EncryptionNamespace);
			WriteCipherAttributes(xml, keySalt);
			xml.WriteEndElement();
			xml.WriteStartElement("dataIntegrity", EncryptionNamespace);
			xml.WriteAttributeString("encryptedHmacKey", Convert.ToBase64String(Crypt(true, CipherMode.CBC, secret, Sized(Hash(hashName, Join(keySalt, HmacKeyBlock)), 16), hmacKey)));
			xml.WriteAttributeString("encryptedHmacValue", Convert.ToBase64String(Crypt(true, CipherMode.CBC, secret, Sized(Hash(hashName, Join(keySalt, HmacValueBlock)), 16), hmacValue)));
			xml.WriteEndElement();
			xml.WriteStartElement("keyEncryptors", EncryptionNamespace);
			xml.WriteStartElement("keyEncryptor", EncryptionNamespace);
			xml.WriteAttributeString("uri", PasswordEncryptorNamespace);
			xml.WriteStartElement("encryptedKey", PasswordEncryptorNamespace);
			xml.WriteAttributeString("spinCount", SpinCount.ToString());
			WriteCipherAttributes(xml, passwordSalt);
			xml.WriteAttributeString("encryptedVerifierHashInput", Convert.ToBase64String(Crypt(true, CipherMode.CBC, BlockKey(hashName, hash, VerifierInputBlock, 32), passwordSalt, verifier)));
			xml.WriteAttributeString("encryptedVerifierHashValue", Convert.ToBase64String(Crypt(true, CipherMode.CBC, BlockKey(hashName, hash, VerifierHashBlock, 32), passwordSalt, Hash(hashName, verifier))));
			xml.WriteAttributeString("encryptedKeyValue", Convert.ToBase64String(Crypt(true, CipherMode.CBC, BlockKey(hashName, hash, KeyValueBlock, 32), passwordSalt, secret)));
			xml.WriteEndDocument();
		}

		CompoundFile file = new CompoundFile();
		WriteStream(file.Root(), "EncryptionInfo", info.ToArray());
		WriteStream(file.Root(), "EncryptedPackage", packageStream);
		WriteDataSpaces(file.Root());
		file.Save(stream);
	}

	private static void WriteCipherAttributes(XmlWriter xml, byte[] salt)
	{
		xml.WriteAttributeString("saltSize", "16");
		xml.WriteAttributeString("blockSize", "16");
		xml.WriteAttributeString("keyBits", "256");
		xml.WriteAttributeString("hashSize", "64");
		xml.WriteAttributeString("cipherAlgorithm", "AES");
		xml.WriteAttributeString("cipherChaining", "ChainingModeCBC");
		xml.WriteAttributeString("hashAlgorithm", "SHA512");
		xml.WriteAttributeString("saltValue", Convert.ToBase64String(salt));
	}

	/// <summary>
	/// The hash of the salt and the password, hashed again spinCount times with the round number
	/// in front.
	/// </summary>
	private static byte[] PasswordHash(string hashName, byte[] salt, string password, int spinCount)
	{
		HashAlgorithm algorithm = HashAlgorithm.Create(hashName);
		if (algorithm == null)
		{
			throw new IOException("Unsupported encryption.");
		}
		byte[] hash = algorithm.ComputeHash(Join(salt, Encoding.Unicode.GetBytes(password)));
		byte[] round = new byte[4 + hash.Length];
		for (int i = 0; i < spinCount; i++)
		{
			BitConverter.GetBytes(i).CopyTo(round, 0);
			hash.CopyTo(round, 4);
			hash = algorithm.ComputeHash(round);
		}
		return hash;
	}

	/// <summary>
	/// The key for one use of the password hash: hashed with that use's block, cut or padded with
	/// 0x36 to the key length.
	/// </summary>
	private static byte[] BlockKey(string hashName, byte[] hash, byte[] block, int keyLength)
	{
		return Sized(Hash(hashName, Join(hash, block)), keyLength);
	}

	/// <summary>
	/// The package in segments of 4096 bytes, each with the vector made of the key salt and the
	/// segment number.
	/// </summary>
	private static byte[] CryptSegments(bool encrypt, string hashName, byte[] key, byte[] salt, int blockSize, byte[] data, int start, int size)
	{
		MemoryStream result = new MemoryStream();
		int end = encrypt ? start + size : data.Length;
		for (int segment = 0, offset = start; offset < end; segment++, offset += SegmentLength)
		{
			int length = Math.Min(SegmentLength, end - offset);
			byte[] part = new byte[(length + blockSize - 1) / blockSize * blockSize];
			Buffer.BlockCopy(data, offset, part, 0, length);
			byte[] iv = Sized(Hash(hashName, Join(salt, BitConverter.GetBytes(segment))), blockSize);
			byte[] done = Crypt(encrypt, CipherMode.CBC, key, iv, part);
			result.Write(done, 0, done.Length);
		}
		byte[] bytes = result.ToArray();
		if (!encrypt)
		{
			Array.Resize(ref bytes, size);
		}
		return bytes;
	}

	#endregion

	#region standard encryption

	private static byte[] DecryptStandard(byte[] info, byte[] encrypted, string password, int size)
	{
		int headerSize = BitConverter.ToInt32(info, 8);
		int verifierStart = 12 + headerSize;
		if (headerSize < 32 || verifierStart + 40 > info.Length || BitConverter.ToInt32(info, verifierStart) != 16)
		{
			ThrowInvalidPackage();
		}
		int keyLength = BitConverter.ToInt32(info, 12 + 16) / 8;
		byte[] salt = new byte[16];
		Buffer.BlockCopy(info, verifierStart + 4, salt, 0, 16);
		byte[] hash = PasswordHash("SHA1", salt, password, 50000);
		hash = Hash("SHA1", Join(hash, new byte[4]));
		byte[] inner = new byte[64];
		byte[] outer = new byte[64];
		for (int i = 0; i < 64; i++)
		{
			inner[i] = (byte)(0x36 ^ (i < hash.Length ? hash[i] : 0));
			outer[i] = (byte)(0x5C ^ (i < hash.Length ? hash[i] : 0));
		}
		byte[] key = Sized(Join(Hash("SHA1", inner), Hash("SHA1", outer)), keyLength);
		byte[] verifier = new byte[16];
		Buffer.BlockCopy(info, verifierStart + 20, verifier, 0, 16);
		byte[] verifierHash = new byte[info.Length - verifierStart - 40 >= 32 ? 32 : 16];
		Buffer.BlockCopy(info, verifierStart + 40, verifierHash, 0, Math.Min(verifierHash.Length, info.Length - verifierStart - 40));
		byte[] actual = Hash("SHA1", Crypt(false, CipherMode.ECB, key, null, verifier));
		byte[] expected = Crypt(false, CipherMode.ECB, key, null, verifierHash);
		for (int i = 0; i < actual.Length; i++)
		{
			if (actual[i] != expected[i])
			{
				return null;
			}
		}
		byte[] data = new byte[(encrypted.Length - 8) / 16 * 16];
		Buffer.BlockCopy(encrypted, 8, data, 0, data.Length);
		byte[] package = Crypt(false, CipherMode.ECB, key, null, data);
		Array.Resize(ref package, size);
		return package;
	}

	#endregion

	private static byte[] Crypt(bool encrypt, CipherMode mode, byte[] key, byte[] iv, byte[] data)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Mode = mode;
			aes.Padding = PaddingMode.None;
			aes.Key = key;
			if (iv != null)
			{
				aes.IV = iv;
			}
			using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
			{
				return transform.TransformFinalBlock(data, 0, data.Length - data.Length % 16);
			}
		}
	}

	private static byte[] Hash(string hashName, byte[] data)
	{
		return HashAlgorithm.Create(hashName).ComputeHash(data);
	}

	private static byte[] Join(byte[] first, byte[] second)
	{
		byte[] joined = new byte[first.Length + second.Length];
		first.CopyTo(joined, 0);
		second.CopyTo(joined, first.Length);
		return joined;
	}

	/// <summary>
	/// The bytes cut to length, or padded with 0x36.
	/// </summary>
	private static byte[] Sized(byte[] bytes, int length)
	{
		byte[] sized = new byte[length];
		for (int i = 0; i < length; i++)
		{
			sized[i] = i < bytes.Length ? bytes[i] : (byte)0x36;
		}
		return sized;
	}

	private static void WriteStream(CompoundStorage storage, string name, byte[] data)
	{
		using (CompoundStream stream = storage.CreateStream(name, data.Length))
		{
			stream.Write(data, 0, data.Length);
		}
	}

	/// <summary>
	/// The data spaces storage that names the encryption transform of EncryptedPackage.
	/// </summary>
	private static void WriteDataSpaces(CompoundStorage root)
	{
		CompoundStorage spaces = root.CreateStorage("\u0006DataSpaces");
		MemoryStream data = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(data);
		WritePrefixed(writer, "Microsoft.Container.DataSpaces");
		WriteVersions(writer);
		WriteStream(spaces, "Version", TakeBytes(data));

		MemoryStream entry = new MemoryStream();
		BinaryWriter entryWriter = new BinaryWriter(entry);
		entryWriter.Write(1);
		entryWriter.Write(0);
		WritePrefixed(entryWriter, "EncryptedPackage");
		WritePrefixed(entryWriter, "StrongEncryptionDataSpace");
		writer.Write(8);
		writer.Write(1);
		writer.Write((int)entry.Length + 4);
		writer.Write(entry.ToArray());
		WriteStream(spaces, "DataSpaceMap", TakeBytes(data));

		writer.Write(8);
		writer.Write(1);
		WritePrefixed(writer, "StrongEncryptionTransform");
		WriteStream(spaces.CreateStorage("DataSpaceInfo"), "StrongEncryptionDataSpace", TakeBytes(data));

		const string transformId = "{FF9A3F03-56EF-4613-BDD5-5A41C1D07246}";
		writer.Write(8 + 4 + transformId.Length * 2);
		writer.Write(1);
		WritePrefixed(writer, transformId);
		WritePrefixed(writer, "Microsoft.Container.EncryptionTransform");
		WriteVersions(writer);
		writer.Write(0);
		writer.Write(0);
		writer.Write(0);
		writer.Write(4);
		WriteStream(spaces.CreateStorage("TransformInfo").CreateStorage("StrongEncryptionTransform"), "\u0006Primary", TakeBytes(data));
	}

	/// <summary>
	/// A string as the data spaces hold it: its byte count, the two-byte characters, padded to
	/// four bytes.
	/// </summary>
	private static void WritePrefixed(BinaryWriter writer, string text)
	{
		writer.Write(text.Length * 2);
		writer.Write(Encoding.Unicode.GetBytes(text));
		if (text.Length % 2 != 0)
		{
			writer.Write((short)0);
		}
	}

	/// <summary>
	/// Reader, updater and writer version 1.0.
	/// </summary>
	private static void WriteVersions(BinaryWriter writer)
	{
		for (int i = 0; i < 3; i++)
		{
			writer.Write((short)1);
			writer.Write((short)0);
		}
	}

	private static byte[] TakeBytes(MemoryStream data)
	{
		byte[] bytes = data.ToArray();
		data.SetLength(0);
		return bytes;
	}
}
