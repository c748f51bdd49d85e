using System;
using System.Collections.Generic;

/// <summary>
/// Something a view draws: a cell's text, a tab, a margin line, a pane, a shape. Each element
/// says what kind it is, whether the pointer is over it or pressing it, and can take another
/// element's state. RendererBase is an element that draws others; UIList keeps a pool of
/// elements of one type that a paint pass hands out again from the start, so elements are reused
/// rather than made anew on each pass.
/// </summary>
internal abstract class UIElement
{
	private bool hovered;
	private bool pressed;
	private object tag;
	private object element;
	private bool attached;

	/// <summary>
	/// What the element stands for to its renderer (the surface a pane list draws on, say).
	/// </summary>
	internal object GetTag()
	{
		return this.tag;
	}

	internal void SetTag(object value)
	{
		this.tag = value;
	}

	internal virtual ElementKind GetKind()
	{
		return ElementKind.CellLayout;
	}

	internal ElementKind Kind()
	{
		return this.GetKind();
	}

	/// <summary>
	/// What a renderer keeps for the element (an element of its own output), and whether it is
	/// attached to the renderer's output now.
	/// </summary>
	internal object Element()
	{
		return this.element;
	}

	internal void SetElement(object value)
	{
		this.element = value;
	}

	internal bool HasElement()
	{
		return this.element != null;
	}

	internal bool IsAttached()
	{
		return this.attached;
	}

	internal void SetAttached(bool value)
	{
		this.attached = value;
	}

	/// <summary>
	/// True when the element draws on after what its container already holds rather than on a
	/// surface of its own.
	/// </summary>
	internal virtual bool AppendsContent()
	{
		return false;
	}

	internal bool IsHovered()
	{
		return this.hovered;
	}

	internal bool IsPressed()
	{
		return this.pressed;
	}

	internal void SetHovered(bool value)
	{
		this.hovered = value;
	}

	internal void SetPressed(bool value)
	{
		this.pressed = value;
	}

	/// <summary>
	/// Takes the pointer state of the other element; derived elements add their own fields.
	/// </summary>
	internal virtual void CopyFrom(UIElement source)
	{
		this.hovered = source.hovered;
		this.pressed = source.pressed;
	}

	/// <summary>
	/// Makes the element as new, before it is handed out again.
	/// </summary>
	internal virtual void Reset()
	{
		this.ResetState();
	}

	internal virtual void ResetState()
	{
		this.hovered = false;
		this.pressed = false;
	}

	internal virtual void Clear()
	{
		this.ResetState();
	}

	internal virtual void ResetLines()
	{
		this.ResetState();
	}

	/// <summary>
	/// Lets go of what the renderer holds for the element and makes it as new.
	/// </summary>
	internal virtual void ReleaseResources(ShapeRenderer renderer, LinePaintMode mode)
	{
		renderer.EndDraw(this);
		this.ResetState();
	}

	/// <summary>
	/// Moves the element; an element without a position of its own has nothing to move.
	/// </summary>
	internal virtual void OffsetBy(int dx, int dy)
	{
	}

	/// <summary>
	/// An element that draws: it paints itself and then the elements it holds. The base paints
	/// nothing; every renderer paints its own content.
	/// </summary>
	internal abstract class RendererBase : UIElement
	{
		internal virtual ElementKind Category
		{
			get { return this.GetKind(); }
		}

		internal virtual ElementKind GetCategory()
		{
			return this.Category;
		}

		internal virtual void Paint(ShapeRenderer renderer)
		{
		}

		internal virtual void Paint2(ShapeRenderer renderer)
		{
			this.Paint(renderer);
		}

		internal virtual void Draw(ShapeRenderer renderer)
		{
			this.Paint(renderer);
		}

		internal virtual void ApplyProperties(ShapeRenderer renderer)
		{
		}

		/// <summary>
		/// Brackets drawing the element on a renderer: as a group of elements (group) or as one
		/// element. The begin and end calls must pair; the names are those the drawing code uses.
		/// </summary>
		internal void BeginRender(ShapeRenderer renderer, bool group)
		{
			if (group)
			{
				renderer.BeginGroup(this);
			}
			else
			{
				renderer.BeginDraw(this);
			}
		}

		internal void EndRender(ShapeRenderer renderer, bool group)
		{
			if (group)
			{
				renderer.EndGroup(this);
			}
			else
			{
				renderer.EndDraw(this);
			}
		}

		internal void BeginRender(ShapeRenderer renderer) { this.BeginRender(renderer, false); }
		internal void EndRender(ShapeRenderer renderer) { this.EndRender(renderer, false); }
		internal void EnterRender(ShapeRenderer renderer, bool group) { this.BeginRender(renderer, group); }
		internal void ExitRender(ShapeRenderer renderer, bool group) { this.EndRender(renderer, group); }
		internal void BeginPaint(ShapeRenderer renderer, bool group) { this.BeginRender(renderer, group); }
		internal void EndPaint(ShapeRenderer renderer, bool group) { this.EndRender(renderer, group); }
		internal void BeginDraw(ShapeRenderer renderer, bool group) { this.BeginRender(renderer, group); }
		internal void EndDraw(ShapeRenderer renderer, bool group) { this.EndRender(renderer, group); }
		internal void ᜂ(ShapeRenderer renderer, bool group) { this.BeginRender(renderer, group); }
		internal void ᜁ(ShapeRenderer renderer, bool group) { this.EndRender(renderer, group); }

		/// <summary>
		/// Takes the renderer's settings for the element before it is laid out or drawn.
		/// </summary>
		internal void PrepareRender(ShapeRenderer renderer)
		{
			this.ApplyProperties(renderer);
		}

		/// <summary>
		/// Gets the element ready to be drawn in the coming paint steps.
		/// </summary>
		internal virtual void Prepare(ShapeRenderer renderer)
		{
			this.PrepareRender(renderer);
		}

		internal void Validate(ShapeRenderer renderer)
		{
			this.ApplyProperties(renderer);
		}

		/// <summary>
		/// Lets go of the elements the renderer holds.
		/// </summary>
		internal virtual void ClearItems()
		{
		}

		/// <summary>
		/// Draws the element for a render pass: its properties, then its content, between the
		/// renderer's begin and end of the element.
		/// </summary>
		internal virtual void Render(ShapeRenderer renderer, LinePaintMode mode)
		{
			this.RenderElements(renderer, mode);
		}

		internal void RenderElements(ShapeRenderer renderer, LinePaintMode mode)
		{
			renderer.BeginDraw(this);
			this.ApplyProperties(renderer);
			this.Paint(renderer);
			renderer.EndDraw(this);
		}

		/// <summary>
		/// A renderer made of elements that it lays out and paints as a group.
		/// </summary>
		internal abstract class ElementHost : RendererBase
		{
			internal override void Render(ShapeRenderer renderer, LinePaintMode mode)
			{
				renderer.BeginGroup(this);
				base.Render(renderer, mode);
				renderer.EndGroup(this);
			}
		}

		/// <summary>
		/// A renderer drawn in layers over the cells (borders, for one).
		/// </summary>
		internal abstract class LayeredRenderer : RendererBase
		{
		}

		/// <summary>
		/// An element that stands for a drawing surface of a pane; it is recycled when the pane
		/// scrolls it out of view.
		/// </summary>
		internal abstract class SurfaceElement : RendererBase
		{
			private int offsetX;
			private int offsetY;

			internal virtual void Recycle()
			{
				this.ResetState();
				this.offsetX = 0;
				this.offsetY = 0;
			}

			internal virtual void ClearCells()
			{
			}

			internal virtual void Offset(int x, int y)
			{
				this.offsetX += x;
				this.offsetY += y;
			}

			internal override void OffsetBy(int dx, int dy)
			{
				this.Offset(dx, dy);
			}

			/// <summary>
			/// The element's drawing on the renderer is out of date.
			/// </summary>
			internal void InvalidateSurface(ShapeRenderer renderer)
			{
				renderer.EndDraw(this);
			}

			internal void SetSurface(ShapeRenderer renderer, bool group)
			{
				this.BeginRender(renderer, group);
			}

			internal void ResetSurface(ShapeRenderer renderer, bool group)
			{
				this.EndRender(renderer, group);
			}
		}

		/// <summary>
		/// A part of a chart drawn by the chart's renderer.
		/// </summary>
		internal abstract class ChartObjectBase : RendererBase
		{
			internal virtual ElementKind GetElementKind()
			{
				return ElementKind.Chart;
			}

			internal override ElementKind GetKind()
			{
				return this.GetElementKind();
			}

			internal virtual void RenderFrame(ShapeRenderer renderer)
			{
				this.Paint(renderer);
			}

			/// <summary>
			/// Brackets laying out or drawing the part (the chart renderer's names for the begin
			/// and end of the element), and takes the renderer's settings before it is drawn.
			/// </summary>
			internal void ApplyTransform(ShapeRenderer renderer, bool group) { this.BeginRender(renderer, group); }
			internal void RestoreTransform(ShapeRenderer renderer, bool group) { this.EndRender(renderer, group); }
			internal void PrepareStyle(ShapeRenderer renderer) { this.PrepareRender(renderer); }

			/// <summary>
			/// Lets go of what the renderer holds for the part when the chart drops it.
			/// </summary>
			internal void Detach(ShapeRenderer renderer, DetachMode mode)
			{
				if (renderer != null)
				{
					this.ReleaseResources(renderer, mode == DetachMode.Remove ? LinePaintMode.Erase : LinePaintMode.Recycle);
				}
			}
		}
	}

	/// <summary>
	/// A pool of elements: Count of them are in use, the rest wait to be handed out again.
	/// Reset starts a pass over, Next hands out the next element (made by CreateUIElement when
	/// the pool runs out), and RemoveUIElements lets go of those the pass did not use.
	/// </summary>
	internal abstract class UIList<T> where T : UIElement
	{
		private readonly List<T> items = new List<T>();
		private readonly List<T> recycled = new List<T>();
		private int count;

		internal abstract UIElement CreateUIElement();

		/// <summary>
		/// How many elements are in use; setting it lets go of those past the new count (they
		/// stay in the pool).
		/// </summary>
		internal int Count
		{
			get { return this.count; }
			set { this.count = Math.Max(0, Math.Min(value, this.items.Count)); }
		}

		/// <summary>
		/// An element in use. A slot may be set to another element (or emptied, with null, for
		/// AssureItems to fill) while elements are moved around.
		/// </summary>
		internal T this[int index]
		{
			get
			{
				if (index < 0 || index >= this.count)
				{
					throw new ArgumentOutOfRangeException("index");
				}
				return this.items[index];
			}
			set
			{
				if (index < 0 || index >= this.items.Count)
				{
					throw new ArgumentOutOfRangeException("index");
				}
				this.items[index] = value;
			}
		}

		internal T First
		{
			get { return this.count == 0 ? null : this[0]; }
		}

		internal T Last
		{
			get { return this.count == 0 ? null : this[this.count - 1]; }
		}

		/// <summary>
		/// Starts a pass with no element in use; capacity is how many the pass will add (callers
		/// Reset to the count they then Add, so keeping elements would show the last pass again).
		/// </summary>
		internal virtual void Reset(int capacity)
		{
			this.count = 0;
		}

		/// <summary>
		/// Keeps an element that went out of use for the next one handed out.
		/// </summary>
		internal void AddRecyclable(T item)
		{
			if (item != null)
			{
				item.ResetState();
				this.recycled.Add(item);
			}
		}

		private T MakeElement()
		{
			if (this.recycled.Count > 0)
			{
				T item = this.recycled[this.recycled.Count - 1];
				this.recycled.RemoveAt(this.recycled.Count - 1);
				return item;
			}
			return (T)this.CreateUIElement();
		}

		/// <summary>
		/// The next element of the pass, as new.
		/// </summary>
		internal T Next()
		{
			if (this.count == this.items.Count)
			{
				this.items.Add(this.MakeElement());
			}
			T item = this.items[this.count];
			if (item == null)
			{
				item = this.MakeElement();
				this.items[this.count] = item;
			}
			this.count++;
			item.Reset();
			return item;
		}

		internal T Add()
		{
			return this.Next();
		}

		/// <summary>
		/// A new element that is not yet in use; Add(item) puts it in use.
		/// </summary>
		internal T Make()
		{
			T item = this.MakeElement();
			item.Reset();
			return item;
		}

		/// <summary>
		/// Puts an element made with Make in use after the others.
		/// </summary>
		internal void Add(T item)
		{
			if (this.count == this.items.Count)
			{
				this.items.Add(item);
			}
			else
			{
				this.AddRecyclable(this.items[this.count]);
				this.items[this.count] = item;
			}
			this.count++;
		}

		/// <summary>
		/// A new element put in use at the index; those after it move up one.
		/// </summary>
		internal T Insert(int index)
		{
			T item = this.MakeElement();
			item.Reset();
			this.items.Insert(Math.Max(0, Math.Min(index, this.count)), item);
			this.count++;
			return item;
		}

		/// <summary>
		/// Sets how many elements are in use, making new ones as needed.
		/// </summary>
		internal void SetCount(int value)
		{
			while (this.items.Count < value)
			{
				this.items.Add(this.MakeElement());
			}
			this.count = Math.Max(0, value);
			this.AssureItems();
		}

		/// <summary>
		/// Makes sure every element in use exists (empty slots get a fresh element).
		/// </summary>
		internal void AssureItems()
		{
			for (int i = 0; i < this.count; i++)
			{
				if (this.items[i] == null)
				{
					T item = this.MakeElement();
					item.Reset();
					this.items[i] = item;
				}
			}
		}

		/// <summary>
		/// The elements in use in the opposite order.
		/// </summary>
		internal void Reverse()
		{
			this.items.Reverse(0, this.count);
		}

		/// <summary>
		/// Moves every element in use.
		/// </summary>
		internal void Offset(int dx, int dy)
		{
			for (int i = 0; i < this.count; i++)
			{
				if (this.items[i] != null)
				{
					this.items[i].OffsetBy(dx, dy);
				}
			}
		}

		/// <summary>
		/// Lets go of every element.
		/// </summary>
		internal void Clear(ShapeRenderer renderer, LinePaintMode mode)
		{
			this.count = 0;
			this.RemoveUIElements(renderer, mode);
		}

		/// <summary>
		/// Lets go of the elements past those in use, telling the renderer they are gone.
		/// </summary>
		internal void RemoveUIElements(ShapeRenderer renderer, LinePaintMode mode)
		{
			for (int i = this.items.Count - 1; i >= this.count; i--)
			{
				if (this.items[i] != null)
				{
					renderer.EndDraw(this.items[i]);
					this.items[i].ResetState();
				}
				this.items.RemoveAt(i);
			}
		}

		internal void RemoveUIElements(ShapeRenderer renderer, DetachMode mode)
		{
			this.RemoveUIElements(renderer, LinePaintMode.Recycle);
		}

		/// <summary>
		/// Paints the elements in use that draw.
		/// </summary>
		internal virtual void Paint(ShapeRenderer renderer)
		{
			for (int i = 0; i < this.count; i++)
			{
				UIElement.RendererBase item = this.items[i] as UIElement.RendererBase;
				if (item != null)
				{
					item.Paint(renderer);
				}
			}
		}

		/// <summary>
		/// Fills and outlines the elements in use with the brush and pen.
		/// </summary>
		internal void Paint(ShapeRenderer renderer, ChartItem brush, LineFormat pen)
		{
			for (int i = 0; i < this.count; i++)
			{
				renderer.DrawOutline(this.items[i], brush, pen);
			}
		}

		/// <summary>
		/// A pool of elements drawn on a shared surface: the renderer begins and ends a group on
		/// the surface around drawing them.
		/// </summary>
		internal abstract class SurfaceList : UIList<T>
		{
			private UIElement surface;

			internal UIElement Surface
			{
				get { return this.surface; }
			}

			internal void SetSurface(UIElement value)
			{
				this.surface = value;
			}

			internal void SetUIElementSurface(ShapeRenderer renderer, bool group)
			{
				if (group && this.surface != null)
				{
					renderer.BeginGroup(this.surface);
				}
			}

			internal void ResetUIElementSurface(ShapeRenderer renderer, bool group)
			{
				if (group && this.surface != null)
				{
					renderer.EndGroup(this.surface);
				}
			}

			/// <summary>
			/// Adds the elements in use to the renderer's drawing; a paint adds no element.
			/// </summary>
			internal void AddUIElement(ShapeRenderer renderer)
			{
				for (int i = 0; i < this.count; i++)
				{
					renderer.BeginDraw(this.items[i]);
				}
			}
		}
	}
}
