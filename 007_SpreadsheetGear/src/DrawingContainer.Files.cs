using System;

/// <summary>
/// The drawings in the xls file: the workbook's drawing group record, and the names under which
/// the sheet reader calls the shapes' record readers (each is the reader the shapes have under
/// their other name).
/// </summary>
partial class DrawingContainer
{
	/// <summary>
	/// Reads the drawing group record (MSODRAWINGGROUP, its continue records joined): the shape id
	/// clusters (FDGG), the picture store (BSE entries), the default properties and the split menu
	/// colours. The picture store comes before the sheets, whose pictures refer to it by number.
	/// </summary>
	internal void ReadGroup(RecordWriter reader)
	{
		BiffRecords.RecordReader records = reader.DrawingStream();
		while (records.HasPayload())
		{
			records.ReadBlockHeader();
			switch (records.Kind())
			{
			case BiffRecords.RecordId.CodeF000:
			case BiffRecords.RecordId.CodeF001:
				// The containers' records follow.
				break;
			case BiffRecords.RecordId.CodeF006:
				this.maxId = records.ReadInt32();
				int clusters = records.ReadInt32() - 1;
				this.offset = records.ReadInt32();
				this.changeCount = records.ReadInt32();
				if (clusters < 0 || clusters * 8 > records.Remaining())
				{
					records.RaiseError();
				}
				this.entries = new IndexPair[clusters];
				for (int i = 0; i < clusters; i++)
				{
					int drawing = records.ReadInt32();
					this.entries[i] = new IndexPair(drawing, records.ReadInt32());
				}
				this.entryCount = clusters;
				break;
			case BiffRecords.RecordId.CodeF007:
				this.drawingWriter.Load(records);
				break;
			case BiffRecords.RecordId.CodeF00B:
			case BiffRecords.RecordId.CodeF0E1:
			case BiffRecords.RecordId.CodeF0E2:
				GradientStopHelpers.PropertyTable.PropertyWriter.ᜀ(this.propertyTable, records, this, false);
				break;
			case BiffRecords.RecordId.CodeF0DE:
				this.defaultBlock = new BiffRecords.BlockRecord(records);
				break;
			default:
				records.SkipBytes(records.Remaining());
				break;
			}
		}
	}

	/// <summary>
	/// Writes the drawing group record as ReadGroup reads it; nothing when no sheet has drawn a
	/// shape id.
	/// </summary>
	internal void WriteGroup(RecordWriter writer)
	{
		if (this.entryCount == 0)
		{
			return;
		}
		int pictures = 0;
		this.drawingWriter.ForEachUnordered(delegate(CachedImage image) { pictures++; });
		writer.BeginRecord(RecordWriterMode.MsoDrawingGroup);
		BiffRecords.RecordReader records = writer.DrawingStream();
		records.BeginContainer(BiffRecords.RecordId.CodeF000, 0);
		records.BeginRecord(BiffRecords.RecordId.CodeF006, 0, 0);
		records.WriteInt32(this.maxId);
		records.WriteInt32(this.entryCount + 1);
		records.WriteInt32(this.offset);
		records.WriteInt32(this.changeCount);
		for (int i = 0; i < this.entryCount; i++)
		{
			records.WriteInt32(this.entries[i].Index());
			records.WriteInt32(this.entries[i].Count());
		}
		records.EndRecord();
		if (pictures != 0)
		{
			records.BeginContainer(BiffRecords.RecordId.CodeF001, pictures);
			this.drawingWriter.Save(records);
			records.EndContainer();
		}
		GradientStopHelpers.PropertyTable.PropertyWriter.Write(this.propertyTable, records);
		if (this.defaultBlock != null)
		{
			this.defaultBlock.WriteTo(records);
		}
		records.EndContainer();
		writer.EndRecord();
	}

	internal partial class ShapeImpl
	{
		internal partial class ShapeCollection
		{
			/// <summary>
			/// The chart substream after a chart's object record: loaded into that shape's chart.
			/// </summary>
			internal bool TryLoadEmbeddedChart(RecordWriter reader)
			{
				return this.TryHandleEvent(reader);
			}

			/// <summary>
			/// An object record (OBJ) for the shape the drawing records read last.
			/// </summary>
			internal void ReadObject(RecordWriter reader)
			{
				this.HandleNewObject(reader);
			}

			/// <summary>
			/// A text object record (TXO) and its continue records for the shape read last.
			/// </summary>
			internal void ReadTextObject(RecordWriter reader)
			{
				this.HandleUpdate(reader);
			}

			/// <summary>
			/// A note record (NOTE): cell, options, object id and author of a comment shape.
			/// </summary>
			internal void ReadNote(RecordWriter reader)
			{
				this.ForwardEvent(reader);
			}

			/// <summary>
			/// The shape with that drawing shape id (as MSODRAWINGSELECTION lists them).
			/// </summary>
			internal DrawingContainer.ShapeImpl FindById(int id)
			{
				return this.FindShapeById(id);
			}

			/// <summary>
			/// The drop-down button of a cell's validation list.
			/// </summary>
			internal DrawingContainer.ShapeImpl AddDropDownShape()
			{
				return this.CreateListComboBox();
			}

			internal static class ShapeFactory
			{
				/// <summary>
				/// The drawing records of an MSODRAWING record, or of a continue record after one:
				/// containers left open go on in the next.
				/// </summary>
				internal static void ReadDrawing(DrawingContainer.ShapeImpl.ShapeCollection shapes, BiffRecords.RecordReader records)
				{
					ShapeSerializer2.Read(shapes, records);
				}
			}
		}
	}
}
