/*
 * Checks AboutHtml.TextAdd: the caption becomes an h1 and the text a p, inserted with CRLF before
 * each just inside the start or end of the body. An empty caption adds no h1, and markup without a
 * body comes back unchanged.
 */
using Xunit;

namespace SOLROTIA.FrameWork.Common.Tests
{
    public class AboutHtmlTests
    {
        [Fact]
        public void TextGoesInsideTheBodyAtTheGivenEnd()
        {
            var html = new AboutHtml();
            var page = html.StandardHtml(AboutHtml.StandardHtmlType.EmptyBopdy);
            var one = html.TextAdd(page, "Caption", "first", AboutHtml.Position.End);
            Assert.Equal("<html><body>\r\n<h1>Caption</h1>\r\n<p>first</p></body></html>", one);
            Assert.Equal("<html><body>\r\n<p>second</p>\r\n<h1>Caption</h1>\r\n<p>first</p></body></html>",
                html.TextAdd(one, "", "second", AboutHtml.Position.Beginn));
            Assert.Equal("<p>no body</p>", html.TextAdd("<p>no body</p>", "Caption", "text", AboutHtml.Position.End));
            Assert.Contains("<body>", html.StandardHtml(AboutHtml.StandardHtmlType.AgbCh));
        }
    }
}
