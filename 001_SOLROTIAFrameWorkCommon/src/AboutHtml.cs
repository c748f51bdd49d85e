/*
 * Produces HTML strings. StandardHtml returns a stored page template from the resources, and
 * TextAdd turns a caption and text into an h1 and p fragment and hands it to HtmlAdd. HtmlAdd
 * splices a fragment in right after the opening body tag or right before the closing one.
 */
using Microsoft.VisualBasic;
namespace SOLROTIA.FrameWork.Common
{
    [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class AboutHtml
    {
        public enum Position
        {
            Beginn,
            End
        }
    	
        public enum StandardHtmlType
        {
            None = 0,
            EmptyBopdy,
            AgbDe,
            AgbAt,
            AgbCh
        }
	
        internal AboutHtml()
        {
        }
    	
	    #region Methoden

	    #region öffentliche Methoden
	    /// <summary>
	    /// Any type without a case, including None, yields an empty string.
	    /// </summary>
	    public string StandardHtml(StandardHtmlType type)
	    {
	        switch (type) {
                case StandardHtmlType.EmptyBopdy:
	                return SOLROTIA.FrameWork.Common.My.Resources.Resources.Leer_HTML;
                case StandardHtmlType.AgbDe:
	                return SOLROTIA.FrameWork.Common.My.Resources.Resources.AGB_de_HTML;
                case StandardHtmlType.AgbAt:
	                return SOLROTIA.FrameWork.Common.My.Resources.Resources.AGB_at_HTML;
	            case StandardHtmlType.AgbCh:
	                return SOLROTIA.FrameWork.Common.My.Resources.Resources.AGB_ch_HTML;
                default:
	                return "";
	        }
	    }
		
	    /// <summary>
	    /// An empty caption or text is skipped, so with both empty nothing visible is inserted;
	    /// each part starts with a CRLF.
	    /// </summary>
	    public string TextAdd(string html, string caption, string text, Position position)
	    {
		    string htmlBody = "";
		    // 'caption
		    if (caption.Length > 0) {
			    htmlBody = htmlBody + "\r\n" + "<h1>" + caption + "</h1>";
		    }
		    // 'text
		    if (text.Length > 0) {
			    htmlBody = htmlBody + "\r\n" + "<p>" + text + "</p>";
		    }
		    return HtmlAdd(html, htmlBody, position);
	    }
		
	    public string HtmlAdd(string html, string htmlInsidebBody, Position position)
	    {
		    long beginnBody;
		    long endBody;
		    string before = "";
		    string between = "";
		    string next = "";
		
		    // InStr returns 1-based positions, 0 when absent; vbTextCompare ignores case, so
		    // "<BODY>" is found too.
		    beginnBody = Strings.InStr(html, "<body>", Constants.vbTextCompare);
		    endBody = Strings.InStr(html, "</body>", Constants.vbTextCompare);
		
		    // Unless both tags are found, the input comes back unchanged.
		    if (beginnBody > 0 & endBody > 0) {
			    // For "<body>x</body>": beginnBody is 1 and endBody is 8, so before is "<body>",
			    // between is "x" (Mid from 7, length 1) and next is "</body>" (last 7 characters).
			    before = Strings.Left(html, (int)(beginnBody + 5));
			    between = Strings.Mid(html, (int)(beginnBody + 6), (int)(endBody - beginnBody - 6));
			    next = Strings.Right(html, (int)(html.Length - endBody + 1));
			
			    if (before.Length > 0 & next.Length > 0) {
				    switch (position) {
					    case Position.Beginn:
						    return before + htmlInsidebBody + between + next;
					    case Position.End:
						    return before + between + htmlInsidebBody + next;
					    // A Position value outside the enum rebuilds the document with nothing
					    // inserted.
					    default:
						    return before + between + next;
				    }
			    } else {
				    return html;
			    }
		
		    } else {
			    return html;
		    }
	    }
	    #endregion
        #endregion
    }
    
}
