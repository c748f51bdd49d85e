using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;
using SOLROTIA.FrameWork.Common.My.Resources;

namespace SOLROTIA.FrameWork.Common
{
    /// <summary>
    /// Public entry to the info dialog (SolrotiaAbout) for the applications.
    /// </summary>
    public static class About
    {
        /// <summary>
        /// Shows the info dialog modally. An empty html shows the standard page for the culture
        /// (terms for de-DE, de-AT, de-CH, else an empty page); the licence's application and
        /// serial number are added at its top. The company is the calling assembly's.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Show(string title, string description, string version, string copyright, string product, string trademark, string html, License license, CultureInfo cultureInfo)
        {
            if (cultureInfo == null)
                cultureInfo = System.Threading.Thread.CurrentThread.CurrentUICulture;
            var company = Assembly.GetCallingAssembly().GetCustomAttribute<AssemblyCompanyAttribute>();
            var aboutHtml = new AboutHtml();
            if (string.IsNullOrEmpty(html))
                html = aboutHtml.StandardHtml(StandardHtmlFor(cultureInfo));
            if (license != null)
                html = aboutHtml.TextAdd(html, "",
                    HttpUtility.HtmlEncode(Util.GetResLang(() => Language.Register_Application, cultureInfo) + ": " + license.ApplicationId) + "<br>" +
                    HttpUtility.HtmlEncode(Util.GetResLang(() => Language.Register_License, cultureInfo) + ": " + license.Sn),
                    AboutHtml.Position.Beginn);
            using (var frm = new SolrotiaAbout())
                frm.Anzeigen(title, version, copyright, company == null ? "" : company.Company, description, product, trademark, html);
        }

        private static AboutHtml.StandardHtmlType StandardHtmlFor(CultureInfo cultureInfo)
        {
            switch (cultureInfo.Name)
            {
                case "de-DE":
                    return AboutHtml.StandardHtmlType.AgbDe;
                case "de-AT":
                    return AboutHtml.StandardHtmlType.AgbAt;
                case "de-CH":
                    return AboutHtml.StandardHtmlType.AgbCh;
                default:
                    return AboutHtml.StandardHtmlType.EmptyBopdy;
            }
        }
    }
}
