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
		private int count;

		internal abstract UIElement CreateUIElement();

		internal int Count
		{
			get { return this.count; }
		}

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
		}

		internal T First
		{
			get { return this[0]; }
		}

		internal T Last
		{
			get { return this[this.count - 1]; }
		}

		/// <summary>
		/// Starts a pass with the first capacity elements kept in use.
		/// </summary>
		internal virtual void Reset(int capacity)
		{
			this.count = Math.Max(0, Math.Min(capacity, this.items.Count));
		}

		/// <summary>
		/// The next element of the pass, as new.
		/// </summary>
		internal T Next()
		{
			if (this.count == this.items.Count)
			{
				this.items.Add((T)this.CreateUIElement());
			}
			T item = this.items[this.count++];
			item.Reset();
			return item;
		}

		/// <summary>
		/// Sets how many elements are in use, making new ones as needed.
		/// </summary>
		internal void SetCount(int value)
		{
			while (this.items.Count < value)
			{
				this.items.Add((T)this.CreateUIElement());
			}
			this.count = Math.Max(0, value);
		}

		/// <summary>
		/// Makes sure every element in use exists.
		/// </summary>
		internal void AssureItems()
		{
			this.SetCount(this.count);
		}

		/// <summary>
		/// Lets go of the elements past those in use, telling the renderer they are gone.
		/// </summary>
		internal void RemoveUIElements(ShapeRenderer renderer, LinePaintMode mode)
		{
			for (int i = this.items.Count - 1; i >= this.count; i--)
			{
				renderer.EndDraw(this.items[i]);
				this.items[i].ResetState();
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
			/// Hands out the next element and adds it to the surface's drawing.
			/// </summary>
			internal T AddUIElement(ShapeRenderer renderer)
			{
				T item = this.Next();
				renderer.BeginDraw(item);
				return item;
			}
		}
	}
}
