internal partial class DrawingShapes : IHandlerRegistry
{
  internal partial class PictureData : NodeCollection<PictureData, PictureData.PictureDataSet>, IEqualityKey<PictureData>
  {
    /// <summary>
    /// Copies every stored field of another picture, including its layer and flag bytes, then marks
    /// this node changed. The three byte arrays are assigned by reference, so both pictures share
    /// the same arrays afterwards. The invalid flag, order, label and link target are not copied.
    /// </summary>
    internal override void CopyFrom(PictureData A_0)
    {
      header = A_0.header;
      secondaryHeader = A_0.secondaryHeader;
      targetKind = A_0.targetKind;
      digest = A_0.digest;
      instanceFlags = A_0.instanceFlags;
      shapeId = A_0.shapeId;
      flagByte1 = A_0.flagByte1;
      mode = A_0.mode;
      flagByte2 = A_0.flagByte2;
      flagByte3 = A_0.flagByte3;
      this.header2 = A_0.header2;
      this.clientData = A_0.clientData;
      MarkChanged();
    }
    public override int GetHashCode()
    {
      // The scalar fields are folded in groups of four, and each byte array adds its own part
      // through HashOf. A different salt (7, 13, 17) per array makes a null digest hash
      // differently from a null header2 or a null clientData. This stays consistent with IsSameAs:
      // equal pictures have equal scalars and equal array prefixes.
      return HashHelper.CombineThree(HashHelper.CombineFour(HashHelper.CombineFour(HashHelper.CombineFour((byte)header, (byte)secondaryHeader, (byte)targetKind, instanceFlags), (int)shapeId, (byte)mode, flagByte1), flagByte2, flagByte3, HashOf(digest, 7)), HashOf(header2, 13), HashOf(clientData, 17));
    }
    /// <summary>
    /// Hashes at most the first 8 bytes of the array, so arrays that differ only after byte 8
    /// collide, and IsSameAs must tell them apart. A null array hashes the scrambled salt instead.
    /// </summary>
    private static int HashOf(byte[] A_0, int A_1)
    {
      if (A_0 != null)
        return HashHelper.HashBytesRange(A_0, 0, System.Math.Min(A_0.Length, 8));
      return HashHelper.ScrambleInt(A_1);
    }
    internal bool IsSameAs(PictureData A_0)
    {
      // Scalars are compared first so the array comparisons run only when every scalar matches;
      // the arrays are compared by content.
      return header == A_0.header && secondaryHeader == A_0.secondaryHeader && targetKind == A_0.targetKind && instanceFlags == A_0.instanceFlags && shapeId == A_0.shapeId && mode == A_0.mode && flagByte1 == A_0.flagByte1 && flagByte2 == A_0.flagByte2 && flagByte3 == A_0.flagByte3
        && ArrayEquality.AreEqual(digest, A_0.digest)
        && ArrayEquality.AreEqual(header2, A_0.header2)
        && ArrayEquality.AreEqual(clientData, A_0.clientData);
    }
    /// <summary>
    /// Builds a blip entry from raw image bytes A_1 of kind A_2. The digest is the first 16 bytes
    /// of the computed hash, zero-padded if the hash is shorter. Metafiles get a 58-byte header2
    /// and compressed data, JPEG and PNG get a 25-byte header2, and any other kind leaves header2
    /// null.
    /// </summary>
    internal void InitializeFrom(Worksheet2 A_0, byte[] A_1, AlignmentKind A_2)
    {
      // All three kind fields start equal to A_2; the metafile branch later overrides only
      // targetKind.
      header = secondaryHeader = targetKind = A_2;
      instanceFlags = 0xFF;
      flagByte3 = flagByte2 = 0;
      mode = PictureMode.Default;
      clientData = A_1;

      byte[] rgbUid = new DigestComputer().ComputeHash(A_1);

      digest = new byte[16];
      System.Buffer.BlockCopy(rgbUid, 0, digest, 0, System.Math.Min(16, rgbUid.Length));

      switch (A_2)
      {
        case AlignmentKind.Emf:
        case AlignmentKind.Wmf:
        {
          // Metafiles change only targetKind to Pict; header keeps the real kind, and
          // GetImageBytes and SaveTo switch on header.
          targetKind = AlignmentKind.Pict;

          this.header2 = new byte[58];
          this.header2[0] = 0x60;
          this.header2[1] = 0x21;
          this.header2[2] = 0x1B;
          this.header2[3] = 0xF0;

          // JPEG-style override: EMF replaces the first three bytes, while the fourth byte is
          // shared with WMF.
          if (A_2 == AlignmentKind.Emf)
          {
            this.header2[0] = 0x40;
            this.header2[1] = 0x3D;
            this.header2[2] = 0x1A;
          }

          float xMin, yMin, xWidth, yHeight, cxMax, cyMax;
          if (A_0.GetImageMeasurer().TryGetMetafileBounds(A_1, out xMin, out yMin, out xWidth, out yHeight, out cxMax, out cyMax))
          {
            // These are the far edges, min plus extent on each axis: xMin 0.5 and xWidth 99.7 give
            // 100.2, stored below as ceiling 101, while xMin is stored as floor 0.
            float left = xMin + xWidth;
            float right = yMin + yHeight;
            // The extent is divided by the matching cx/cy value and scaled by 914400, then rounded
            // up: xWidth 96 and cxMax 96 give 914400.
            int cxMaxEMU = (int)System.Math.Ceiling((double)xWidth / cxMax * 914400d);
            int cyMaxEMU = (int)System.Math.Ceiling((double)yHeight / cyMax * 914400d);
            // Always true here, so byte 56 becomes 0, which is the value GetImageBytes needs
            // before it inflates clientData.
            bool isCompressed = true;
            int originalLength = A_1.Length;
            // The checksum is taken over the uncompressed bytes; GetImageBytes recomputes it after
            // inflating and compares.
            uint crc = DoubleMath.ComputeChecksum(A_1, 0, A_1.Length);

            ResizableStream buffer = new ResizableStream();
            System.IO.Stream stream = StreamWrapper.CreateDeflate(buffer, true);
            using (stream)
              stream.Write(A_1, 0, A_1.Length);
            // The length is read only after the using block has disposed the deflate stream.
            int compressedLength = (int)buffer.Length;

            // Layout is 2 leading bytes, the deflated bytes, then 4 checksum bytes: 500 compressed
            // bytes give a 506-byte array with the checksum at 502 to 505.
            A_1 = new byte[2 + compressedLength + 4];
            A_1[0] = 0x78;
            A_1[1] = 0x01;
            buffer.Position = 0;
            buffer.Read(A_1, 2, compressedLength);
            // The checksum is stored most significant byte first, unlike the little-endian fields
            // WriteInt32 puts into header2.
            A_1[compressedLength + 2] = (byte)(crc >> 24);
            A_1[compressedLength + 3] = (byte)(crc >> 16);
            A_1[compressedLength + 4] = (byte)(crc >> 8);
            A_1[compressedLength + 5] = (byte)(crc >> 0);
            this.clientData = A_1;

            // This must run after clientData holds the compressed array, so the size counts
            // compressed bytes. It is the total of header2 and data minus 8.
            WriteInt32(this.header2, 4, this.header2.Length + this.clientData.Length - 8);
            System.Buffer.BlockCopy(digest, 0, this.header2, 8, 16);
            // The uncompressed length at offset 24 is what GetImageBytes reads as the number of
            // bytes to inflate.
            WriteInt32(this.header2, 24, originalLength);
            WriteInt32(this.header2, 28, (int)System.Math.Floor(xMin));
            WriteInt32(this.header2, 32, (int)System.Math.Floor(yMin));
            WriteInt32(this.header2, 36, (int)System.Math.Ceiling(left));
            WriteInt32(this.header2, 40, (int)System.Math.Ceiling(right));
            WriteInt32(this.header2, 44, cxMaxEMU);
            WriteInt32(this.header2, 48, cyMaxEMU);
            WriteInt32(this.header2, 52, this.clientData.Length);

            this.header2[56] = (byte)((isCompressed ? 0x00 : 0xFE));
            this.header2[57] = (byte)(0xFE);
          }
          else
          {
            // When the bounds can't be read, clientData stays uncompressed and header2 keeps only
            // its first four bytes and the uncompressed marker set.
            this.header2[56] = 0xFE;
            // Marks a picture whose metafile bounds could not be measured; IsInvalid exposes it.
            this.invalid = true;
          }
          break;
        }

        case AlignmentKind.Jpeg:
        case AlignmentKind.Png:
        {
          this.header2 = new byte[25];
          this.header2[1] = (byte)(0x6E);
          this.header2[2] = (byte)(0x1E);
          this.header2[3] = (byte)(0xF0);

          if (A_2 == AlignmentKind.Jpeg)
          {
            this.header2[0] = (byte)(0xA0);
            this.header2[1] = (byte)(0x46);
            this.header2[2] = (byte)(0x1D);
          }

          // Same total-minus-8 size as the metafile case: a 1000-byte PNG gives 25 + 1000 - 8 =
          // 1017.
          WriteInt32(this.header2, 4, this.header2.Length + this.clientData.Length - 8);
          System.Buffer.BlockCopy(digest, 0, this.header2, 8, 16);

          this.header2[24] = (byte)(0xFF);
          break;
        }
      }

      // shapeId holds the entry's byte size, 1025 for a 1000-byte PNG. PictureDataStorage.Read
      // relies on it, limiting JPEG and PNG data to shapeId - 25 bytes.
      shapeId = (uint)(this.header2.Length + this.clientData.Length);
      MarkChanged();
    }
    /// <summary>
    /// Writes A_2 at offset A_1 in little-endian order; the caller must leave four bytes of room.
    /// </summary>
    private static void WriteInt32(byte[] A_0, int A_1, int A_2)
    {
      A_0[A_1 + 0] = (byte)((A_2 >> 0));
      A_0[A_1 + 1] = (byte)((A_2 >> 8));
      A_0[A_1 + 2] = (byte)((A_2 >> 16));
      A_0[A_1 + 3] = (byte)((A_2 >> 24));
    }
    /// <summary>
    /// Little-endian reverse of WriteInt32, used to read back the stored uncompressed length.
    /// </summary>
    private static int ReadInt32(byte[] A_0, int A_1)
    {
      return
          ((A_0[A_1 + 0] << 0)
        | (A_0[A_1 + 1] << 8)
        | (A_0[A_1 + 2] << 16)
        | (A_0[A_1 + 3] << 24));
    }
    /// <summary>
    /// Returns the image bytes in their original form. Compressed metafiles are inflated and
    /// checked against their stored checksum; any other kind, and metafiles whose byte 56 is not 0,
    /// return clientData as is. Null means the data could not be recovered.
    /// </summary>
    internal byte[] GetImageBytes()
    {
      switch (header)
      {
        case AlignmentKind.Emf:
        case AlignmentKind.Wmf:
        {
          // Only 0 marks compressed data; the 0xFE marker set when the bounds failed falls through
          // to return clientData raw.
          if (this.header2[56] == 0)
          {
            try
            {
              System.IO.MemoryStream ms = new System.IO.MemoryStream(this.clientData);
              // Skips the two leading bytes that InitializeFrom places before the deflated data.
              ms.ReadByte();
              ms.ReadByte();

              System.IO.Stream stream = StreamFactory.OpenInflate(ms, false, -1, this.clientData.Length - 2);
              int remaining = ReadInt32(this.header2, 24);
              // A negative stored length cannot be inflated, so the data counts as unrecoverable.
              if (remaining < 0)
                return null;
              System.IO.MemoryStream output = new System.IO.MemoryStream();
              byte[] chunk = new byte[81920];
              while (remaining > 0)
              {
                // Each read is capped by what is still expected, so no more than the stored length
                // is taken from the inflated stream.
                int read = stream.Read(chunk, 0, System.Math.Min(chunk.Length, remaining));
                if (read <= 0)
                  break;
                output.Write(chunk, 0, read);
                remaining -= read;
              }
              // Too few bytes means the compressed stream ended early, and the result is rejected
              // rather than returned short.
              if (remaining != 0)
                return null;
              byte[] uncompressed = output.ToArray();

              // Rebuilds the trailing checksum most significant byte first, matching how
              // InitializeFrom stored it.
              int crc1 = (this.clientData[this.clientData.Length - 4] << 24) | (this.clientData[this.clientData.Length - 3] << 16) | (this.clientData[this.clientData.Length - 2] << 8) | this.clientData[this.clientData.Length - 1];
              int crc2 = (int)DoubleMath.ComputeChecksum(uncompressed, 0, uncompressed.Length);

              return (crc1 == crc2) ? uncompressed : null;
            }
            catch
            {
            }
            // Any exception during inflation is swallowed and treated like a checksum mismatch.
            return null;
          }
          break;
        }
      }
      return this.clientData;
    }
    /// <summary>
    /// Writes this picture as a package part and returns the updated image counter. A_1 is the last
    /// number used: on input 0 the part becomes image1 and 1 is returned. Pictures with no
    /// recoverable bytes or an unlisted kind return A_1 unchanged, so they use no number.
    /// </summary>
    internal int SaveTo(PackageContext A_0, int A_1)
    {
      var getData = this.GetImageBytes();
      if (getData == null)
        return A_1;

      string contentType, extension;

      switch (header)
      {
        case AlignmentKind.Png: { contentType = "image/png"; extension = ".png"; break; }
        case AlignmentKind.Jpeg: { contentType = "image/jpeg"; extension = ".jpeg"; break; }
        case AlignmentKind.Emf: { contentType = "image/x-emf"; extension = ".emf"; break; }
        case AlignmentKind.Wmf: { contentType = "image/x-wmf"; extension = ".wmf"; break; }
        default: return A_1;
      }

      // The counter is advanced before it is used, so numbering starts at 1, and the same number
      // becomes this picture's Order.
      this.Order = ++A_1;
      var uri = "/" + PackageContext.BasePath + "media/image" + A_1 + extension;
      var part = A_0.CreatePart(uri, contentType);
      // The part URI is kept so that Uri can expose it once saving has finished.
      this.linkTarget = part.Uri;

      using (var stream = part.CreateStream())
      {
        stream.Write(getData, 0, getData.Length);
        stream.Close();
      }

      // Called after the write stream is disposed.
      part.FinishCreatingStream();

      return A_1;
    }
    /// <summary>
    /// Clears the link target and label that saving and later code set, readying the picture for
    /// another save pass.
    /// </summary>
    internal void Checksum()
    {
      this.linkTarget = null;
      this.label = null;
    }

    internal bool IsInvalid { get { return this.invalid; } }
    internal System.Uri Uri { get { return this.linkTarget; } }
    internal string Label { get { return this.label; } set { this.label = value; } }
    internal int Order { get { return this.order; } set { this.order = value; } }
    int IEqualityKey<PictureData>.GetBaseHashCode()
    {
      return GetBaseHashCode();
    }
    bool IEqualityKey<PictureData>.KeyEquals(PictureData A_0)
    {
      return IsSameAs(A_0);
    }
    /// <summary>
    /// Holds the pictures of one workbook and creates, saves and resets them as a group.
    /// </summary>
    internal class PictureDataSet : NodeCollection<PictureData, PictureData.PictureDataSet>.NodeCollectionSlot
    {
      internal PictureDataSet(EvaluationContext A_0, int A_1)
        : base(A_0, A_1)
      {
      }
      internal override PictureData CreateNode()
      {
        return new PictureData(this);
      }
      internal void SaveAll(PackageContext A_0)
      {
        // The counter is carried through the closure so that each SaveTo continues the numbering
        // of the previous picture.
        int start = 0;
        ForEach(delegate (PictureData A_1)
        {
          start = A_1.SaveTo(A_0, start);
        });
      }
      internal void ResetAll()
      {
        ForEachUnordered(delegate (PictureData A_0)
        {
          A_0.Checksum();
        });
      }
      internal class PictureDataLoader
      {
        /// <summary>
        /// Reads one blip entry and adds it to the drawing's picture list. Intern's return value
        /// replaces the freshly read node, so the list holds whatever instance the set keeps for
        /// that content.
        /// </summary>
        internal static void LoadAll(PictureDataSet A_0, RecordIO.IRecordReader A_1)
        {
          PictureData item = A_0.NewNode();
          PictureDataStorage.Read(item, A_1);
          item = A_0.Intern(item);
          A_1.GetContext().Drawing.Pictures.Add(item);
        }
        /// <summary>
        /// Numbers the pictures from 0 in ForEach order and writes each one. This Order is
        /// zero-based, unlike SaveTo, which starts at 1.
        /// </summary>
        internal static void AssignIndices(PictureDataSet A_0, RecordIO.IRecordReader A_1)
        {
          int start = 0;
          A_0.ForEach(delegate (PictureData A_2)
          {
            A_2.Order = start++;
            PictureDataStorage.Write(A_2, A_1);
          });
        }
      }
    }
    internal class PictureDataStorage
    {
      /// <summary>
      /// Reads the fixed part of a blip entry into A_0, then splits the rest into header2 and
      /// clientData by the kind taken from the record instance.
      /// </summary>
      internal static void Read(PictureData A_0, RecordIO.IRecordReader A_1)
      {
        A_0.header = (AlignmentKind)(byte)A_1.RecordInstance();
        A_0.secondaryHeader = (AlignmentKind)(A_1.ReadByte());
        A_0.targetKind = (AlignmentKind)(A_1.ReadByte());
        A_0.digest = A_1.ReadBytes(16);
        A_0.instanceFlags = A_1.ReadUInt16();
        A_0.shapeId = A_1.ReadUInt32();
        // These two values are not kept; Write emits the reference count and 0 in their place.
        A_1.ReadUInt32();
        A_1.ReadUInt32();
        A_0.mode = (PictureMode)(A_1.ReadByte());
        A_0.flagByte1 = A_1.ReadByte();
        A_0.flagByte2 = A_1.ReadByte();
        A_0.flagByte3 = A_1.ReadByte();
        switch (A_0.header)
        {
          case AlignmentKind.Jpeg:
          case AlignmentKind.Png:
          {
            A_0.header2 = A_1.ReadBytes(25);
            // shapeId is the total size, so subtracting the 25 header bytes bounds clientData to
            // this entry.
            A_1.LimitTo((int)A_0.shapeId - 25);
            A_0.clientData = A_1.ReadBytes(A_1.BytesRemaining());
            break;
          }

          case AlignmentKind.Emf:
          case AlignmentKind.Wmf:
          {
            A_0.header2 = A_1.ReadBytes(58);
            A_0.clientData = A_1.ReadBytes(A_1.BytesRemaining());
            break;
          }

          case AlignmentKind.Pict:
          default:
          {
            // Unlisted kinds keep all remaining bytes in header2 and do not assign clientData.
            A_0.header2 = A_1.ReadBytes(A_1.BytesRemaining());
            break;
          }
        }
        A_0.MarkChanged();
      }
      internal static void Write(PictureData A_0, RecordIO.IRecordReader A_1)
      {
        // The picture kind goes into the record instance, where Read recovers it through
        // RecordInstance.
        A_1.BeginRecord(RecordIO.RecordType.BlipStoreEntry, 2, (byte)A_0.header);

        A_1.WriteByte((byte)A_0.secondaryHeader);
        A_1.WriteByte((byte)A_0.targetKind);
        // Sixteen zeros keep the fixed layout when no digest exists, so later fields stay at their
        // offsets.
        if (A_0.digest != null)
          A_1.WriteBytes(A_0.digest);
        else
          A_1.WriteZeros(16);
        A_1.WriteUInt16(A_0.instanceFlags);
        A_1.WriteUInt32(A_0.shapeId);
        // The stored count comes from the live node, not from the value Read skipped.
        A_1.WriteUInt32(A_0.GetReferenceCount());
        A_1.WriteInt32(0);
        A_1.WriteByte((byte)A_0.mode);
        A_1.WriteByte(A_0.flagByte1);
        A_1.WriteByte(A_0.flagByte2);
        A_1.WriteByte(A_0.flagByte3);
        A_1.WriteBytes(A_0.header2);
        if (A_0.clientData != null)
          A_1.WriteBytes(A_0.clientData);
        A_1.EndRecord();
      }
    }
  }

  internal class IdRange
  {
    private int start;
    private int end;
    internal int Start { get { return start; } set { start = value; } }
    internal int End { get { return end; } }
    internal IdRange(int A_0, int A_1)
    {
      start = A_0;
      end = A_1;
    }
    internal void Extend(int A_0)
    {
      end++;
    }
  }

  internal partial class ShapeImpl : SpreadsheetGear.Shapes.IShape, IShapeList, IShapeCollection, IHandlerRegistry, ITextBody.ITextHost, IShapeSet
  {
    private ShapeImpl _next;
    private ShapeImpl _prev;
    private ChartObject _chart;
    private ShapeImpl.ChildShapeList _childShapes;
    private ShapeImpl.ClientAnchor _clientAnchor;
    private ShapeImpl.GroupAnchor _groupAnchor;
    private RecordIO.ClientDataRecord _clientData;
    private ShapeFlags _flags;
    private int _id;
    private DrawingObject _obj;
    private PropertyBag.Item _properties;
    private ITextBody _text;
    private ShapeKind _type;
    private bool _unsupported;
    private ShapeStyle _style;
    private int _shapeID;
    private bool _published;
    private Worksheet2 _worksheet;
    private ShapeImpl _parentGroup;
    private ShapeImpl.ShapeCollection _shapes;
    private ShapeImpl.PictureFormatImpl _pictureFormatImpl;
    private ShapeImpl.PopupState _poppedUp;

    /// <summary>
    /// A single shape acts as a one-item collection, so every index returns its own property bag.
    /// </summary>
    PropertyBag.Item IShapeCollection.GetShapeAt(int A_0)
    {
      return _properties;
    }

    ShapeImpl IShapeList.GetShapeItem(int A_0)
    {
      return this;
    }
    public PropertyBag.Item Properties { get { return _properties; } }
    public ShapeStyle Style { get { return _style; } }
    public SpreadsheetGear.Charts.IChart Chart { get { return _chart; } }
    /// <summary>
    /// Matches the one-item view given by the indexer and GetShapeItem.
    /// </summary>
    public int Count { get { return 1; } }
    bool ITextBody.ITextHost.IsTextLocked
    {
      get { return false; }
    }
    bool ITextBody.ITextHost.CanEditText(bool A_0)
    {
      return false;
    }
    /// <summary>
    /// Comments use the workbook's comment format. Form controls use the control format, except
    /// buttons, which take the shape format like ordinary shapes.
    /// </summary>
    CellFormat ITextBody.ITextHost.GetDefaultFormat(bool A_0)
    {
      EvaluationContext workbook = Workbook;
      switch (Type)
      {
        case SpreadsheetGear.Shapes.ShapeType.Comment:
          return workbook.GetCommentTextFormat();

        case SpreadsheetGear.Shapes.ShapeType.FormControl:
          DrawingObject.ObjType objType = Obj.GetObjectType();
          if (objType == DrawingObject.ObjType.Button)
          {
            return workbook.GetShapeTextFormat();
          }
          return workbook.GetControlTextFormat();

        default:
          return workbook.GetShapeTextFormat();
      }
    }
    string ITextBody.ITextHost.GetLinkedText()
    {
      return null;
    }
    /// <summary>
    /// Reports a fixed auto-size setting: size 0, the first flag false, the second flag true.
    /// </summary>
    void ITextBody.ITextHost.GetAutoSize(out double A_0, out bool A_1, out bool A_2)
    {
      A_0 = 0;
      A_1 = false;
      A_2 = true;
    }
    void ITextBody.ITextHost.SetAutoSize(double A_0, bool A_1)
    {
    }
    void ITextBody.ITextHost.OnTextChanged(CellFormat A_0)
    {
    }
    /// <summary>
    /// Every setter below calls this after changing state, so the worksheet is told which layer of
    /// the shape changed.
    /// </summary>
    public void SetShapeLayer(LayerKind A_0)
    {
      Worksheet.NotifyShapeChanged((IShapeList)this, A_0);
    }

    #region Implementation of IGroupItems
    public SpreadsheetGear.Shapes.IShape this[int A_0]
    {
      get
      {
        // Only return ourself if the request is for index 0.
        if (A_0 == 0)
          return this;
        else
          throw new System.IndexOutOfRangeException();
      }
    }
    #endregion
    internal void SetClientAnchor(double A_0, double A_1, double A_2, double A_3)
    {
      _clientAnchor.SetBounds(A_0, A_1, A_2, A_3);
    }
    #region Object Overrides
    public override string ToString()
    {
      return Name;
    }
    #endregion

    #region Public Properties
    public SpreadsheetGear.Shapes.AutoShapeType AutoShapeType
    {
      // A shape with no kind is either a plain non-primitive, when it has no children, or a group,
      // which reports Mixed.
      get { if (_type == ShapeKind.None) return _childShapes == null ? SpreadsheetGear.Shapes.AutoShapeType.NotPrimitive : SpreadsheetGear.Shapes.AutoShapeType.Mixed; return DrawingShapes.GetAutoShapeType(_type); }
      set { Reset(); _type = DrawingShapes.GetAutoShapeIndex(value); SetShapeLayer(LayerKind.Layer2); }
    }
    /// <summary>
    /// The cell comes from the client anchor's bottom row and right column.
    /// </summary>
    public SpreadsheetGear.IRange BottomRightCell { get { Reset(); var anchor = GetClientAnchor(); return Worksheet.Cells[anchor.BottomRow(), anchor.RightColumn()]; } }
    internal SpreadsheetGear.IComment Comment { get { Reset(); return _text == null ? null : _text.GetComment(); } }
    internal CommentText Note { get { Reset(); return _text == null ? null : _text.GetComment(); } }
    /// <summary>
    /// The flag passed to ControlFormatImpl separates this public view from InternalControlFormat's
    /// view of the same object.
    /// </summary>
    public SpreadsheetGear.Shapes.IControlFormat ControlFormat { get { Reset(); return _obj != null && _obj.HasValueRecord() ? new ControlFormatImpl(this, false) : null; } }
    public bool IsInternalControl { get { Reset(); return _obj != null && _obj.HasInternalShape(); } }
    internal SpreadsheetGear.Shapes.IControlFormat InternalControlFormat { get { Reset(); return _obj != null && _obj.HasValueRecord() ? new ControlFormatImpl(this, true) : null; } }
    public SpreadsheetGear.Shapes.IFillFormat Fill { get { Reset(); return new FillFormat2(this, false); } }
    #endregion

    #region Other Properties
    /// <summary>
    /// Maps a public control type to the drawing object type; FormControlType below is its inverse.
    /// None and unknown values throw.
    /// </summary>
    internal static DrawingObject.ObjType ToObjType(SpreadsheetGear.Shapes.FormControlType A_0)
    {
      switch (A_0)
      {
        case SpreadsheetGear.Shapes.FormControlType.ButtonControl: return DrawingObject.ObjType.Button;
        case SpreadsheetGear.Shapes.FormControlType.CheckBox: return DrawingObject.ObjType.CheckBox;
        case SpreadsheetGear.Shapes.FormControlType.DropDown: return DrawingObject.ObjType.ComboBox;
        case SpreadsheetGear.Shapes.FormControlType.EditBox: return DrawingObject.ObjType.EditBox;
        case SpreadsheetGear.Shapes.FormControlType.GroupBox: return DrawingObject.ObjType.GroupBox;
        case SpreadsheetGear.Shapes.FormControlType.Label: return DrawingObject.ObjType.Label;
        case SpreadsheetGear.Shapes.FormControlType.ListBox: return DrawingObject.ObjType.ListBox;
        case SpreadsheetGear.Shapes.FormControlType.OptionButton: return DrawingObject.ObjType.OptionButton;
        case SpreadsheetGear.Shapes.FormControlType.ScrollBar: return DrawingObject.ObjType.ScrollBar;
        case SpreadsheetGear.Shapes.FormControlType.Spinner: return DrawingObject.ObjType.Spinner;
        default: throw new System.ArgumentOutOfRangeException("Invalid FormControlType.");
      }
    }
    public SpreadsheetGear.Shapes.FormControlType FormControlType
    {
      get
      {
        Reset();
        if (null != _obj)
        {
          switch (_obj.GetObjectType())
          {
            case DrawingObject.ObjType.Button: return SpreadsheetGear.Shapes.FormControlType.ButtonControl;
            case DrawingObject.ObjType.CheckBox: return SpreadsheetGear.Shapes.FormControlType.CheckBox;
            case DrawingObject.ObjType.ComboBox: return SpreadsheetGear.Shapes.FormControlType.DropDown;
            case DrawingObject.ObjType.EditBox: return SpreadsheetGear.Shapes.FormControlType.EditBox;
            case DrawingObject.ObjType.GroupBox: return SpreadsheetGear.Shapes.FormControlType.GroupBox;
            case DrawingObject.ObjType.Label: return SpreadsheetGear.Shapes.FormControlType.Label;
            case DrawingObject.ObjType.ListBox: return SpreadsheetGear.Shapes.FormControlType.ListBox;
            case DrawingObject.ObjType.OptionButton: return SpreadsheetGear.Shapes.FormControlType.OptionButton;
            case DrawingObject.ObjType.ScrollBar: return SpreadsheetGear.Shapes.FormControlType.ScrollBar;
            case DrawingObject.ObjType.Spinner: return SpreadsheetGear.Shapes.FormControlType.Spinner;
          }
        }
        // Shapes without a drawing object, or whose object type has no public mapping, report
        // None.
        return SpreadsheetGear.Shapes.FormControlType.None;
      }
    }
    public SpreadsheetGear.Shapes.IGroupShapes GroupItems { get { Reset(); return ChildShapes == null ? null : new GroupShapes(ChildShapes); } }
    public bool HasChart { get { return null != _chart; } }
    #endregion
    public double Height
    {
      // Shapes anchored inside a group scale their group-space height by the parent's ratio: 500
      // units in a 2000-unit parent 100 points tall give 25. The lookup recurses through each
      // enclosing group.
      get { Reset(); if (_clientAnchor != null) return _clientAnchor.GetHeight(); double parentHeight = _parentGroup.Height; return (double)_groupAnchor.FromHeight() / (double)_parentGroup._groupAnchor.ToHeight() * parentHeight; }
      // Only client-anchored shapes can be resized here. With the ratio locked, width is scaled
      // first using the old height: 200 by 100 set to height 50 gives width 100.
      set { Reset(); if (_clientAnchor != null) { if (LockAspectRatio) _clientAnchor.SetWidth(_clientAnchor.GetWidth() * (value / _clientAnchor.GetHeight())); _clientAnchor.SetHeight(value); SetShapeLayer(LayerKind.Layer0); } }
    }
    public bool HorizontalFlip
    {
      get { return 0 != (_flags & ShapeFlags.horizontalFlip); }
      set { Reset(); if (value) _flags |= ShapeFlags.horizontalFlip; else _flags &= ~ShapeFlags.horizontalFlip; SetShapeLayer(LayerKind.Layer2); }
    }
    internal bool horizontalFlip
    {
      // Unlike HorizontalFlip, this skips Reset and the layer notification.
      get { return 0 != (_flags & ShapeFlags.horizontalFlip); }
      set { if (value) _flags |= ShapeFlags.horizontalFlip; else _flags &= ~ShapeFlags.horizontalFlip; }
    }
    int SpreadsheetGear.Shapes.IShape.ID
    {
      get { return _shapeID; }
    }

    internal int MsoID
    {
      get { return _id; }
    }

    public double Left
    {
      // A grouped shape's offset from the group origin is scaled into the parent's width: parent
      // left 10 and width 100, child 1500 against origin 1000 in a 2000-unit span, gives 10 + 500
      // / 2000 * 100 = 35.
      get { Reset(); if (_clientAnchor != null) return _clientAnchor.GetLeft(); double parentLeft = _parentGroup.Left; double parentWidth = _parentGroup.Width; return parentLeft + (double)(_groupAnchor.FromLeft() - _parentGroup._groupAnchor.ToLeft()) / (double)_parentGroup._groupAnchor.ToWidth() * parentWidth; }
      set { Reset(); if (_clientAnchor != null) { _clientAnchor.SetLeft(value); SetShapeLayer(LayerKind.Layer0); } }
    }

    public SpreadsheetGear.Shapes.ILineFormat Line { get { return new LineFormat(this); } }

    private uint LockDefault
    {
      // Pictures and other shapes use different defaults when the protection property has no
      // stored value.
      get { return (Type == SpreadsheetGear.Shapes.ShapeType.Picture) ? 8388736u : 0u; }
    }
    public bool LockAspectRatio
    {
      // The aspect lock is bit 128 of the protection flags, falling back to LockDefault when the
      // flags are unset.
      get { Reset(); return Properties.GetFlag(PropertyBag.PropertyId.ProtectionBooleans, 128u, LockDefault); }
      set { Reset(); Properties.SetFlag(PropertyBag.PropertyId.ProtectionBooleans, 128u, value); SetShapeLayer(LayerKind.Layer4); }
    }

    public bool Locked
    {
      // Internal objects throw before the flag is read; shapes with no drawing object report
      // unlocked.
      get { Reset(); if (_obj != null) { _obj.ThrowIfInternal(); return _obj.HasLockedFlag(); } return false; }
      // The layer notification fires only when the stored flag actually changes.
      set { Reset(); if (_obj != null) { _obj.ThrowIfInternal(); if (_obj.HasLockedFlag() != value) { _obj.IsLocked(value); SetShapeLayer(LayerKind.Layer4); } } }
    }
  }
}
