using System;
using System.Globalization;
using System.IO;

using SpreadsheetGear.Shapes;

/// <summary>
/// The drawing part's shape markup (spreadsheetDrawing, DrawingML): the handlers that read a
/// shape, group, picture or chart frame into a shape's property table and objects, and the
/// writers of the same markup. A fill or line is kept as a colour or as none.
/// </summary>
internal partial class DrawingContainer : IScopeApplier
{
	internal partial class ShapeImpl : IShape, ISelectableShapeCollection, IShapeCollection, IScopeApplier, ITextBody.IShapeHost, IShapeSet
	{
		internal partial class ShapeXmlWriter
		{
			internal const string DrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/main";

			internal const string SpreadsheetDrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";

			private const string ChartRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart";

			private const string ImageRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";

			private sealed partial class EmbeddedPictureReader
			{
				public IAnchorValue Reader;
				public ShapeImpl Owner;
			}

			/// <summary>
			/// The object record a shape read from markup gets, unless it has one.
			/// </summary>
			private static void EnsureObject(ShapeImpl shape, DrawingObject.ObjType type)
			{
				if (shape._obj == null)
				{
					shape._obj = new DrawingObject(shape, type, shape.Worksheet.NextObjectId(), DrawingObject.ObjectOptionType.Locked | DrawingObject.ObjectOptionType.Print);
					shape._shapeID = shape._id;
				}
			}

			// ---- sp --------------------------------------------------------------------------

			internal sealed class SpShapeHandler
			{
				public IAnchorValue itf;
				public ShapeImpl itg;

				/// <summary>
				/// The macro and linked text of a shape are not kept.
				/// </summary>
				internal void ᜀ()
				{
					switch (this.itf.AttributeName())
					{
					case "macro":
					case "textlink":
					case "fLocksText":
					case "fPublished":
						this.itf.IgnoreAttribute();
						break;
					default:
						this.itf.SkipUnknownAttribute();
						break;
					}
				}

				internal void ᜁ()
				{
					if (this.itg._type == ShapeKind.None)
					{
						this.itg._type = DrawingContainer.FindIdByName(this.itg, "rect");
					}
					EnsureObject(this.itg, DrawingObject.ObjType.Rectangle);
					switch (this.itf.ElementName())
					{
					case "nvSpPr":
						NonVisualHandler nv = new NonVisualHandler();
						nv.Reader = this.itf;
						nv.Owner = this.itg;
						this.itf.ReadContent(new ActionHandler(nv.Read));
						break;
					case "spPr":
						ReadShapeProperties(this.itg, this.itf);
						break;
					case "txBody":
						ReadTextBody(this.itg, this.itf);
						break;
					case "style":
						this.itf.SkipElement();
						break;
					default:
						this.itf.SkipUnknownElement();
						break;
					}
				}
			}

			/// <summary>
			/// The non-visual properties of a shape: its id, name, description and whether it is
			/// hidden (cNvPr), and whether it is a text box (cNvSpPr).
			/// </summary>
			private sealed class NonVisualHandler
			{
				public IAnchorValue Reader;
				public ShapeImpl Owner;

				internal void Read()
				{
					switch (this.Reader.ElementName())
					{
					case "cNvPr":
						ShapeXmlWriter.ReadNonVisualSp(this.Owner, this.Reader);
						break;
					case "cNvSpPr":
						this.Reader.ReadAttributes(new ActionHandler(this.ReadShapeFlags));
						this.Reader.SkipContent();
						break;
					default:
						this.Reader.SkipUnknownElement();
						break;
					}
				}

				private void ReadShapeFlags()
				{
					if (this.Reader.AttributeName() == "txBox")
					{
						if (this.Reader.BoolValue())
						{
							this.Owner._type = ShapeKind.TextBox;
							this.Owner._obj.ObjectType(DrawingObject.ObjType.Text);
						}
						return;
					}
					this.Reader.SkipUnknownAttribute();
				}
			}

			internal sealed class ShapeNvHandler
			{
				public IAnchorValue itk;
				public ShapeImpl itl;

				internal void ᜀ()
				{
					switch (this.itk.AttributeName())
					{
					case "id":
						this.itl._shapeID = this.itk.AttributeInt();
						break;
					case "name":
						this.itl._properties.SetString(GradientStopHelpers.PropertyId.ShapeName, this.itk.AttributeValue());
						break;
					case "descr":
						this.itl._properties.SetString(GradientStopHelpers.PropertyId.PibName, this.itk.AttributeValue());
						break;
					case "hidden":
						if (this.itk.BoolValue())
						{
							this.itl._obj.IsHidden(true);
						}
						break;
					default:
						this.itk.SkipUnknownAttribute();
						break;
					}
				}

				/// <summary>
				/// Hyperlinks and extensions of the name element are not kept.
				/// </summary>
				internal void ᜁ()
				{
					this.itk.SkipElement();
				}
			}

			// ---- spPr -------------------------------------------------------------------------

			/// <summary>
			/// The geometry, fill and line of a shape.
			/// </summary>
			internal static void ReadShapeProperties(ShapeImpl shape, IAnchorValue reader)
			{
				ShapePropertiesHandler handler = new ShapePropertiesHandler();
				handler.Reader = reader;
				handler.Owner = shape;
				reader.ReadContent(DrawingNamespace, new ActionHandler(handler.Read));
			}

			private sealed class ShapePropertiesHandler
			{
				public IAnchorValue Reader;
				public ShapeImpl Owner;
				private bool line;
				private string geometry;

				internal void Read()
				{
					switch (this.Reader.ElementName())
					{
					case "prstGeom":
						this.Reader.ReadAttributes(new ActionHandler(this.ReadPreset));
						this.Reader.SkipContent();
						break;
					case "noFill":
						this.Owner._properties.SetBit(GradientStopHelpers.PropertyId.FillStyleBooleans, (uint)GradientStopHelpers.BiffFlag.Filled, false);
						this.Reader.SkipElement();
						break;
					case "solidFill":
						uint color;
						if (ReadColor(this.Reader, out color))
						{
							this.Owner._properties.SetValue(GradientStopHelpers.PropertyId.FillColor, color);
						}
						this.Owner._properties.SetBit(GradientStopHelpers.PropertyId.FillStyleBooleans, (uint)GradientStopHelpers.BiffFlag.Filled, true);
						break;
					case "ln":
						this.line = true;
						this.Reader.ReadAttributes(new ActionHandler(this.ReadLineWidth));
						this.Reader.ReadContent(DrawingNamespace, new ActionHandler(this.ReadLine));
						break;
					case "xfrm":
						// The place comes from the anchor; only the flips are kept.
						this.Reader.ReadAttributes(new ActionHandler(this.ReadFlips));
						this.Reader.SkipContent();
						break;
					default:
						// Custom geometry, gradient and picture fills, effects: not kept.
						this.Reader.SkipElement();
						break;
					}
				}

				private void ReadPreset()
				{
					if (this.Reader.AttributeName() == "prst")
					{
						this.geometry = this.Reader.AttributeValue();
						if (this.Owner._type != ShapeKind.TextBox)
						{
							this.Owner._type = DrawingContainer.FindIdByName(this.Owner, this.geometry);
							this.Owner._obj.ObjectType(this.Owner._type == ShapeKind.Line ? DrawingObject.ObjType.Line : DrawingContainer.ToObjectType(DrawingContainer.GetAutoShapeType(this.Owner._type)));
						}
						return;
					}
					this.Reader.SkipUnknownAttribute();
				}

				private void ReadFlips()
				{
					if (this.Reader.AttributeName() == "flipH" && this.Reader.BoolValue())
					{
						this.Owner._flags |= ShapeFlags.FlipHorizontal;
					}
					else if (this.Reader.AttributeName() == "flipV" && this.Reader.BoolValue())
					{
						this.Owner._flags |= ShapeFlags.FlipVertical;
					}
				}

				private void ReadLineWidth()
				{
					if (this.Reader.AttributeName() == "w")
					{
						this.Owner._properties.SetValue(GradientStopHelpers.PropertyId.LineWidth, (uint)Math.Max(0, this.Reader.AttributeInt()));
						return;
					}
					this.Reader.SkipAttribute();
				}

				private void ReadLine()
				{
					switch (this.Reader.ElementName())
					{
					case "noFill":
						this.Owner._properties.SetBit(GradientStopHelpers.PropertyId.LineStyleBooleans, LineOn, false);
						this.Reader.SkipElement();
						break;
					case "solidFill":
						uint color;
						if (ReadColor(this.Reader, out color))
						{
							this.Owner._properties.SetValue(GradientStopHelpers.PropertyId.LineColor, color);
						}
						this.Owner._properties.SetBit(GradientStopHelpers.PropertyId.LineStyleBooleans, LineOn, true);
						break;
					default:
						this.Reader.SkipElement();
						break;
					}
				}
			}

			/// <summary>
			/// The line bit of the line style booleans.
			/// </summary>
			private const uint LineOn = 0x8;

			/// <summary>
			/// An sRGB colour (srgbClr) as the property table keeps it (blue, green, red from the
			/// high byte down); other colour kinds are not kept.
			/// </summary>
			private static bool ReadColor(IAnchorValue reader, out uint color)
			{
				ColorHandler handler = new ColorHandler();
				handler.Reader = reader;
				reader.ReadContent(DrawingNamespace, new ActionHandler(handler.Read));
				color = handler.Color;
				return handler.Found;
			}

			private sealed class ColorHandler
			{
				public IAnchorValue Reader;
				public uint Color;
				public bool Found;

				internal void Read()
				{
					if (this.Reader.ElementName() == "srgbClr")
					{
						this.Reader.ReadAttributes(new ActionHandler(this.ReadValue));
						this.Reader.SkipContent();
						return;
					}
					this.Reader.SkipElement();
				}

				private void ReadValue()
				{
					uint rgb;
					if (this.Reader.AttributeName() == "val" && uint.TryParse(this.Reader.AttributeValue(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
					{
						this.Color = ((rgb & 0xFF) << 16) | (rgb & 0xFF00) | ((rgb >> 16) & 0xFF);
						this.Found = true;
						return;
					}
					this.Reader.SkipAttribute();
				}
			}

			/// <summary>
			/// The text of a shape: its paragraphs, one a line.
			/// </summary>
			private static void ReadTextBody(ShapeImpl shape, IAnchorValue reader)
			{
				TextHandler handler = new TextHandler();
				handler.Reader = reader;
				reader.ReadContent(DrawingNamespace, new ActionHandler(handler.ReadParagraph));
				if (handler.Text.Length > 0)
				{
					shape.GetOrCreateText().SetText(handler.Text.ToString(), null);
				}
			}

			private sealed class TextHandler
			{
				public IAnchorValue Reader;
				public System.Text.StringBuilder Text = new System.Text.StringBuilder();
				private bool first = true;

				internal void ReadParagraph()
				{
					if (this.Reader.ElementName() != "p")
					{
						this.Reader.SkipElement();
						return;
					}
					if (!this.first)
					{
						this.Text.Append('\n');
					}
					this.first = false;
					this.Reader.ReadContent(DrawingNamespace, new ActionHandler(this.ReadRun));
				}

				private void ReadRun()
				{
					switch (this.Reader.ElementName())
					{
					case "r":
					case "fld":
						this.Reader.ReadContent(DrawingNamespace, new ActionHandler(this.ReadRunText));
						break;
					case "br":
						this.Text.Append('\n');
						this.Reader.SkipElement();
						break;
					default:
						this.Reader.SkipElement();
						break;
					}
				}

				private void ReadRunText()
				{
					if (this.Reader.ElementName() == "t")
					{
						this.Text.Append(this.Reader.ReadElementText());
						return;
					}
					this.Reader.SkipElement();
				}
			}

			// ---- grpSp ------------------------------------------------------------------------

			internal sealed class GroupShapeHandler
			{
				public IAnchorValue ith;
				public ShapeImpl ᜁ;
				public Worksheet2 ᜂ;
				public ShapeCollection ᜃ;
				public ChildShapeList ᜄ;

				/// <summary>
				/// The group's own properties, then each member shape, appended to the group.
				/// </summary>
				internal void ᜀ()
				{
					EnsureObject(this.ᜁ, DrawingObject.ObjType.Group);
					switch (this.ith.ElementName())
					{
					case "nvGrpSpPr":
						NonVisualHandler nv = new NonVisualHandler();
						nv.Reader = this.ith;
						nv.Owner = this.ᜁ;
						this.ith.ReadContent(new ActionHandler(nv.Read));
						break;
					case "grpSpPr":
						ShapeXmlWriter.ReadGroupProps(this.ᜁ, this.ith);
						break;
					case "sp":
					case "grpSp":
					case "graphicFrame":
					case "cxnSp":
					case "pic":
						ShapeImpl child = new ShapeImpl(this.ᜂ, this.ᜃ, this.ᜁ);
						child._id = this.ᜃ.AllocateShapeId();
						child._flags |= ShapeFlags.Child | ShapeFlags.HaveShapeType;
						this.ᜄ.AppendShape(child);
						ShapeXmlWriter.ReadShape(child, this.ith);
						break;
					default:
						this.ith.SkipUnknownElement();
						break;
					}
				}
			}

			internal sealed class GroupNvHandler
			{
				public IAnchorValue itm;
				public ShapeImpl itn;

				internal void ᜀ()
				{
					new ShapeNvHandler { itk = this.itm, itl = this.itn }.ᜀ();
				}

				internal void ᜁ()
				{
					this.itm.SkipElement();
				}
			}

			/// <summary>
			/// A group's transform (where its members' coordinates map to) is not kept.
			/// </summary>
			internal sealed class GroupPropsHandler
			{
				public IAnchorValue ito;

				internal void ᜀ()
				{
					this.ito.SkipElement();
				}
			}

			// ---- graphicFrame (charts) ------------------------------------------------------

			internal sealed class GraphicFrameHandler
			{
				public IAnchorValue iti;
				public ShapeImpl ᜁ;

				internal void ᜀ()
				{
					EnsureObject(this.ᜁ, DrawingObject.ObjType.Chart);
					switch (this.iti.ElementName())
					{
					case "nvGraphicFramePr":
						GraphicFramePropsReader props = new GraphicFramePropsReader();
						props.Reader = this.iti;
						props.Owner = this.ᜁ;
						this.iti.ReadContent(new ActionHandler(props.Read));
						break;
					case "graphic":
						GraphicDataReader data = new GraphicDataReader();
						data.Reader = this.iti;
						data.Owner = this.ᜁ;
						this.iti.ReadContent(DrawingNamespace, new ActionHandler(data.ReadGraphicData));
						break;
					default:
						this.iti.SkipElement();
						break;
					}
				}
			}

			internal static void ReadNonVisualGraphicFrameProps(ShapeImpl shape, IAnchorValue reader)
			{
				GraphicFrameLocksReader locks = new GraphicFrameLocksReader();
				locks.Reader = reader;
				reader.ReadContent(new ActionHandler(locks.Read));
			}

			// ---- pic ---------------------------------------------------------------------------

			internal sealed class PictureHandler
			{
				public IAnchorValue itj;
				public ShapeImpl ᜁ;

				internal void ᜀ()
				{
					EnsureObject(this.ᜁ, DrawingObject.ObjType.Picture);
					this.ᜁ._type = ShapeKind.PictureFrame;
					switch (this.itj.ElementName())
					{
					case "nvPicPr":
						NonVisualPropsReader props = new NonVisualPropsReader();
						props.Reader = this.itj;
						props.Owner = this.ᜁ;
						this.itj.ReadContent(new ActionHandler(props.Read));
						break;
					case "blipFill":
						this.itj.ReadContent(DrawingNamespace, new ActionHandler(this.ReadBlipFill));
						break;
					case "spPr":
						ReadShapeProperties(this.ᜁ, this.itj);
						break;
					default:
						this.itj.SkipElement();
						break;
					}
				}

				private void ReadBlipFill()
				{
					if (this.itj.ElementName() == "blip")
					{
						EmbeddedPictureReader blip = new EmbeddedPictureReader();
						blip.Reader = this.itj;
						blip.Owner = this.ᜁ;
						this.itj.ReadAttributes(new ActionHandler(blip.ReadEmbeddedPicture));
						this.itj.SkipContent();
						return;
					}
					this.itj.SkipElement();
				}
			}

			internal static void ReadNonVisualPictureProps(ShapeImpl shape, IAnchorValue reader)
			{
				PictureLocksReader locks = new PictureLocksReader();
				locks.Reader = reader;
				locks.Owner = shape;
				reader.ReadAttributes(new ActionHandler(locks.ReadRelativeResize));
				reader.ReadContent(new ActionHandler(locks.ReadLocks));
			}

			/// <summary>
			/// The locks of a picture, into the shape's protection booleans.
			/// </summary>
			internal static void ReadPictureLocks(ShapeImpl shape, IAnchorValue reader, bool skipCrop)
			{
				LockFlagsReader flags = new LockFlagsReader();
				flags.Reader = reader;
				flags.SkipCrop = skipCrop;
				reader.ReadAttributes(new ActionHandler(flags.Read));
				reader.SkipContent();
				if (flags.LockFlags != 0)
				{
					shape._properties.SetValue(GradientStopHelpers.PropertyId.ProtectionBooleans, flags.LockFlags);
				}
			}

			// ---- the readers by kind -----------------------------------------------------------

			internal static void ᜇ(ShapeImpl shape, IAnchorValue reader)
			{
				ReadChartFrame(shape, reader);
			}

			internal static void ᜆ(ShapeImpl shape, IAnchorValue reader)
			{
				ReadPictureProps(shape, reader);
			}

			// ---- writers -------------------------------------------------------------------

			/// <summary>
			/// The drawing part: each shape of the sheet in its anchor.
			/// </summary>
			internal static void ᜈ(ShapeImpl root, PartWriter writer)
			{
				writer.StartElement("xdr", "wsDr", SpreadsheetDrawingNamespace);
				writer.OutputWriter.WriteAttributeString("xmlns", "a", null, DrawingNamespace);
				if (root != null && root._childShapes != null)
				{
					int count = root._childShapes.GetCount();
					for (int i = 0; i < count; i++)
					{
						ShapeImpl shape = root._childShapes.GetAt(i);
						if (ᜀ(shape))
						{
							// Every shape goes out in a two-cell anchor; editAs keeps how it moves and
							// sizes with its cells.
							writer.StartElement("xdr", "twoCellAnchor");
							AnchorKind kind = shape._clientAnchor.Kind() & AnchorKind.Bits01;
							if (kind == AnchorKind.Absolute)
								writer.WriteAttribute("editAs", "absolute");
							else if (kind == AnchorKind.OneCell)
								writer.WriteAttribute("editAs", "oneCell");
							shape._clientAnchor.WriteAnchor(writer);
							WriteAnyShape(shape, writer);
							shape._clientAnchor.WriteClientData(writer);
							writer.EndElement();
						}
					}
				}
				writer.EndElement();
			}

			/// <summary>
			/// Comments and form controls are written to the sheet's legacy drawing, not here.
			/// </summary>
			internal static bool ᜀ(ShapeImpl shape)
			{
				ShapeType type = shape._obj != null ? DrawingContainer.ToShapeType(shape._obj.ObjectType()) : DrawingContainer.GetShapeType(shape._type);
				return type != ShapeType.Comment && type != ShapeType.FormControl;
			}

			/// <summary>
			/// The shape properties: where it is (from its anchor), its geometry, fill and line.
			/// </summary>
			internal static void ᜊ(ShapeImpl shape, PartWriter writer)
			{
				writer.StartElement("xdr", "spPr");
				WriteTransform(shape, writer, "a");
				writer.StartElement("a", "prstGeom");
				writer.WriteStringAttribute("prst", DrawingContainer.GetName(shape._type) ?? "rect");
				writer.StartElement("a", "avLst");
				writer.EndElement();
				writer.EndElement();
				GradientStopHelpers.Item properties = shape._properties;
				properties.GetFill(false).WriteFill(writer);
				writer.StartElement("a", "ln");
				writer.WriteIntAttribute("w", (int)properties.GetProperty(GradientStopHelpers.PropertyId.LineWidth).RawValue());
				if (properties.GetBit(GradientStopHelpers.PropertyId.LineStyleBooleans, LineOn, LineOn))
				{
					WriteColor(writer, "solidFill", properties.GetColor(properties.Palette(), GradientStopHelpers.PropertyId.LineColor));
				}
				else
				{
					writer.StartElement("a", "noFill");
					writer.EndElement();
				}
				writer.EndElement();
				writer.EndElement();
			}

			private static void WriteColor(PartWriter writer, string name, SpreadsheetGear.Color color)
			{
				writer.StartElement("a", name);
				writer.StartElement("a", "srgbClr");
				int rgb = (color.R << 16) | (color.G << 8) | color.B;
				writer.WriteStringAttribute("val", rgb.ToString("X6", CultureInfo.InvariantCulture));
				writer.EndElement();
				writer.EndElement();
			}

			/// <summary>
			/// The shape's place in EMU, as its anchor gives it.
			/// </summary>
			private static void WriteTransform(ShapeImpl shape, PartWriter writer, string prefix)
			{
				ClientAnchor anchor = shape._clientAnchor;
				writer.StartElement(prefix, "xfrm");
				if ((shape._flags & ShapeFlags.FlipHorizontal) != 0)
				{
					writer.WriteBoolAttribute("flipH", true);
				}
				if ((shape._flags & ShapeFlags.FlipVertical) != 0)
				{
					writer.WriteBoolAttribute("flipV", true);
				}
				writer.StartElement("a", "off");
				writer.WriteIntAttribute("x", anchor != null ? (long)(anchor.Left() * EmuPerPoint) : 0);
				writer.WriteIntAttribute("y", anchor != null ? (long)(anchor.Top() * EmuPerPoint) : 0);
				writer.EndElement();
				writer.StartElement("a", "ext");
				writer.WriteIntAttribute("cx", anchor != null ? (long)(anchor.Width() * EmuPerPoint) : 0);
				writer.WriteIntAttribute("cy", anchor != null ? (long)(anchor.Height() * EmuPerPoint) : 0);
				writer.EndElement();
				writer.EndElement();
			}

			/// <summary>
			/// A group's properties: its place.
			/// </summary>
			internal static void ᜉ(ShapeImpl shape, PartWriter writer)
			{
				writer.StartElement("xdr", "grpSpPr");
				WriteTransform(shape, writer, "a");
				writer.EndElement();
			}

			/// <summary>
			/// A chart's frame; the chart goes to a part of its own that the frame refers to.
			/// </summary>
			internal static void ᜇ(ShapeImpl shape, PartWriter writer)
			{
				writer.StartElement("xdr", "graphicFrame");
				writer.WriteStringAttribute("macro", "");
				writer.StartElement("xdr", "nvGraphicFramePr");
				WriteShapeProperties(shape, writer);
				writer.StartElement("xdr", "cNvGraphicFramePr");
				writer.EndElement();
				writer.EndElement();
				WriteTransform(shape, writer, "xdr");
				writer.StartElement("a", "graphic");
				writer.StartElement("a", "graphicData");
				writer.WriteStringAttribute("uri", Binding.ChartNamespace);
				string relationshipId = writer.NextRelationshipId();
				writer.StartElement("c", "chart", Binding.ChartNamespace);
				writer.OutputWriter.WriteAttributeString("r", "id", Binding.RelationshipNamespace, relationshipId);
				writer.EndElement();
				AxisSettings chart = shape._chart;
				writer.AddRelatedPart("/xl/charts/chart" + shape._shapeID.ToString(CultureInfo.InvariantCulture) + ".xml", "application/vnd.openxmlformats-officedocument.drawingml.chart+xml", ChartRelationship, relationshipId, new Action<PartWriter>(chart.Write));
				writer.EndElement();
				writer.EndElement();
				writer.EndElement();
			}

			/// <summary>
			/// A picture; its bytes go to a media part the picture refers to.
			/// </summary>
			internal static void ᜆ(ShapeImpl shape, PartWriter writer)
			{
				writer.StartElement("xdr", "pic");
				writer.StartElement("xdr", "nvPicPr");
				WriteShapeProperties(shape, writer);
				writer.StartElement("xdr", "cNvPicPr");
				writer.EndElement();
				writer.EndElement();
				writer.StartElement("xdr", "blipFill");
				GradientStopHelpers picture = shape._properties.Find(GradientStopHelpers.PropertyId.PictureId);
				CachedImage image = picture != null ? picture.GetImage() : null;
				if (image != null)
				{
					byte[] bytes = image.GetImageBytes();
					string extension;
					string contentType;
					switch (image.Kind())
					{
					case ImageKind.Jpeg:
						extension = "jpeg";
						contentType = "image/jpeg";
						break;
					case ImageKind.Emf:
						extension = "emf";
						contentType = "image/x-emf";
						break;
					case ImageKind.Wmf:
						extension = "wmf";
						contentType = "image/x-wmf";
						break;
					default:
						extension = "png";
						contentType = "image/png";
						break;
					}
					string relationshipId = writer.NextRelationshipId();
					writer.StartElement("a", "blip");
					writer.OutputWriter.WriteAttributeString("r", "embed", Binding.RelationshipNamespace, relationshipId);
					writer.EndElement();
					writer.AddRelatedPart(null, "/xl/media/image" + shape._shapeID.ToString(CultureInfo.InvariantCulture) + "." + extension, contentType, ImageRelationship, new Action<Stream>(delegate(Stream stream) { stream.Write(bytes, 0, bytes.Length); }));
				}
				writer.StartElement("a", "stretch");
				writer.StartElement("a", "fillRect");
				writer.EndElement();
				writer.EndElement();
				writer.EndElement();
				ᜊ(shape, writer);
				writer.EndElement();
			}
		}
	}
}
