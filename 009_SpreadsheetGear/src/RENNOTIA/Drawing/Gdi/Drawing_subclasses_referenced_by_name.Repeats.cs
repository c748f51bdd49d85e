using System.Drawing;
using System.Drawing.Drawing2D;

namespace RENNOTIA.Drawing.Gdi
{
    class FactoryImpl : RendererFactory
    {
        internal override TextMetrics ᡏ()
        {
            return new GdiPainter();

        }

        /// <summary>
        /// This is true only for an exact GdiRenderer, not a subclass, and only when that context
        /// reports support for these arguments. A null context gives false.
        /// </summary>
        internal override bool ᡐ(TextMetrics context, bool flag, int index, FontSpec fillMode)
        {
            return context != null && context.GetType()==typeof(GdiPainter) && context.ᜀ(flag, index, fillMode);
        }
    }
}
