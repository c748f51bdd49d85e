using System;
using SpreadsheetGear;

internal class HyperlinkHandler {
    private PanelContext owner; // Owner

    internal HyperlinkHandler(PanelContext host) {
        this.owner = host;
    }

    internal void OpenHyperlink(IHyperlink hyperlink, IWorkbookWindow context) {
        // Any exception raised while opening the link is caught here and handed to the host, so a
        // failed link never propagates out of this method.
        try {
            switch (this.ClassifyHyperlink(hyperlink)) {
            case HyperlinkKind.WebAddress:
                {
                    // For HTTP and HTTPS addresses, just launch it and let the browser
                    // handle things.
                    string addr = hyperlink.Address;
                    string subaddr = hyperlink.SubAddress;
                    if (subaddr != null)
                        addr += "#" + subaddr;
                    WorkbookHelpers.OpenFile(addr);
                    break;
                }
            case HyperlinkKind.PlaceInWorkbook:
                {
                    this.GetHost().ᜁ(hyperlink.SubAddress);
                    break;
                }
            case HyperlinkKind.EmailAddress:
                {
                    WorkbookHelpers.OpenFile(hyperlink.Address);
                    break;
                }
            case HyperlinkKind.ExistingFile:
                {
                    // The address may name a workbook that is already open.  If it
                    // is not, try to open it, then activate it and select the
                    // subaddress on its first worksheet.
                    string address = hyperlink.Address;
                    // A null address is skipped without any message; the host check must also pass
                    // before any workbook is looked up or opened.
                    if (address != null && this.GetHost().ᜊ()) {
                        IWorkbook wbRef = RangeHelpers.GetWorkbookByName(this.GetHost().GetWorkbookSet().Workbooks, address);
                        // Only when no open workbook matches the address is an open attempted, so
                        // an already open workbook is reused rather than opened twice.
                        if (wbRef == null) {
                            try {
                                wbRef = this.GetHost().ᜃ(address);
                            } catch (Exception ex) {
                                // A message containing "Corrupt" becomes a plain argument error;
                                // every other failure is rethrown and then reported by the outer
                                // handler.
                                if (ex.Message != null && ex.Message.Contains("Corrupt"))
                                    throw new ArgumentException("Hyperlink must be linked to a valid workbook file.");
                                else
                                    throw ex;
                            }
                        }
                        if (wbRef != null) {
                            this.GetHost().ᜀ(wbRef);
                            // If we have a subaddress, try and activate it.
                            string subaddr = hyperlink.SubAddress;
                            // The subaddress is always applied to the first worksheet, and only
                            // when the workbook has at least one.
                            if (subaddr != null && wbRef.Worksheets.Count > 0)
                                this.GetHost().ᜀ(wbRef.Worksheets[0], subaddr, PasteOperationKind.Value1);
                        }
                    }
                    break;
                }
            } // switch
        } catch (Exception ex) {
            this.GetHost().ReportError(ex);
        }
    } // OpenHyperlink

    internal IHyperlink GetHyperlinkAt(IWorksheet worksheet, int row, int column) {
        return HyperlinkLookup.GetLink(worksheet.Cells[row, column]);
    }

    internal HyperlinkKind ClassifyHyperlink(IHyperlink hyperlink) {
        // Make sure we have a hyperlink.
        if (hyperlink == null)
            return HyperlinkKind.None;

        // Local variables.
        string addr = hyperlink.Address;
        // Both parts are upper-cased so the prefix tests below match regardless of the case the
        // link was typed in.
        if (addr != null)
            addr = addr.ToUpper();

        string subaddr = hyperlink.SubAddress;
        if (subaddr != null)
            subaddr = subaddr.ToUpper();

        // If we just have the SubAddress, then the link points within the workbook.
        if (subaddr != null && (addr == null || addr.Length == 0))
            return HyperlinkKind.PlaceInWorkbook;

        // The mailto: email address.
        if (addr != null && addr.StartsWith("MAILTO:"))
            return HyperlinkKind.EmailAddress;

        // Use the URL address.  This hyperlink is either "http" or "https".
        // In either case, launch it in the browser.
        if (addr != null && (addr.StartsWith("HTTP:") || addr.StartsWith("HTTPS:")))
            return HyperlinkKind.WebAddress;

        // Otherwise we have a file or a file plus sub-address.
        return HyperlinkKind.ExistingFile;
    }

    internal string GetAddress(IHyperlink hyperlink) {
        return hyperlink.Address;
    }

    internal string GetSubAddress(IHyperlink hyperlink) {
        return hyperlink.SubAddress;
    }

    internal string AddHttpPrefix(string url) // Url
    {
        // If the user forgot the protocol type, add it.
        if (url.Length > 0 && !url.ToUpper().StartsWith("HTTP"))
            url = url.Insert(0, "http://");

        // Return the updated site.
        return url;
    }

    internal string ReturnText(string text)
    {
        return text;
    }

    internal string GetBareAddress(IHyperlink hyperlink) {
        return this.StripSubject(hyperlink.Address);
    }

    internal string GetEmailSubject(IHyperlink hyperlink) {
        return hyperlink.EmailSubject;
    }

    internal string BuildMailto(string address, string subject) // Url(string Address, string Subject)
    {
        // An empty address is returned as is, with no prefix or subject added.
        if (address.Length > 0) {
            // If the user forgot to add the mailto: protocol, add it.
            if (!address.ToUpper().StartsWith("MAILTO:"))
                address = address.Insert(0, "mailto:");

            // If the user has added a subject, use it.
            if (subject.Length > 0)
                address = this.StripSubject(address) + "?subject=" + subject;
        }

        // Retrieve the URL
        return address;
    }	//Url(string Address, string Subject)

    internal string GetTargetAddress(IHyperlink hyperlink) {
        return hyperlink.Address;
    }

    internal string GetTargetSubAddress(IHyperlink hyperlink) {
        return hyperlink.SubAddress;
    }

    internal string ReturnPath(string path)
    {
        return path;
    }

    internal string ReturnLink(string link)
    {
        return link;
    }

    internal string GetLocation(IHyperlink hyperlink) {
        return hyperlink.SubAddress;
    }

    internal string ReturnValue(string value)
    {
        return value;
    }

    private PanelContext GetHost() {
        return this.owner;
    }

    private string StripSubject(string url) // Url
    {
        // Search for the subject line.
        int position = url.ToUpper().IndexOf("?SUBJECT=");
        if (position >= 0)
            url = url.Substring(0, position);

        // Return site without a subject link.
        return url;
    }
}
