/*
 * Holds static helpers: one copies a loose collection into a typed list, and one picks license key
 * text by file version once an access key matches.
 */
namespace SOLROTIA.FrameWork.Common
{
    /// <summary>
    ///  Normal static-Funktions for simple Use
    /// </summary>
    public class Tools
    {

        /// <summary>
        /// A null collection yields an empty list, and null items are skipped, so the result never
        /// contains null.
        /// </summary>
        public static System.Collections.Generic.List<T> CastObjectCollectionTo<T>(System.Collections.IEnumerable objectCollection)
        {

            System.Collections.Generic.List<T> result = new System.Collections.Generic.List<T>();

            if (objectCollection != null)
            {
                foreach (object item in objectCollection)
                {
                    if (item != null)
                    {
                        // An item that is not a T throws InvalidCastException, and the list built
                        // so far is lost.
                        T typedItem = (T)item;
                        result.Add(typedItem);
                    }
                }
            }
            return result;


        }


        /// <summary>
        /// The key check is an exact, case-sensitive Equals, and a null SOLROTIAKey throws. A
        /// mismatch returns an empty string.
        /// </summary>
        public static string GetDokumentManagerKey(int GetLatestSupportedFileVersion, string SOLROTIAKey)
        {

            if (!SOLROTIAKey.Equals("<DOCUMENT_MANAGER_ACCESS_KEY>"))
            {
                return "";
            }
            else
            {
                string result;
                int fileversion = GetLatestSupportedFileVersion;

                // Above 7000, six keys are joined with commas, for example 7001 gives six entries.
                // At 7000 or below, one key is returned.
                if (fileversion > 7000)
                {
                    result = "<SWDOCMGR_GENERAL_LICENSE_KEY>";
                    result += ",<SWDOCMGR_PREVIEWS_LICENSE_KEY>";
                    result += ",<SWDOCMGR_DIMXPERT_LICENSE_KEY>";
                    result += ",<SWDOCMGR_GEOMETRY_LICENSE_KEY>";
                    result += ",<SWDOCMGR_XML_LICENSE_KEY>";
                    result += ",<SWDOCMGR_TESSELLATION_LICENSE_KEY>";
                }
                else
                {
                    result = "<SWDOCMGR_LEGACY_LICENSE_KEY>";
                }


                return result;

            }




        }

    }
}
