/*
 * Builds a URL string from scheme, host, optional port and query pairs, which are encoded and
 * joined in ToString.
 */
using System.Collections.Generic;
using System.Web;

namespace SOLROTIA.FrameWork.Common
{
    public class UrlBuilder
    {
        /// <summary>
        /// Query pairs are kept in a dictionary, so each key can appear only once.
        /// </summary>
        readonly Dictionary<string, object> _query;
        readonly string _authority, _host;
        int? _port;

        public UrlBuilder(string authority, string host, int? port = null)
        {
            _query = new Dictionary<string, object>();

            _authority = authority;
            _host = host;
            _port = port;
        }

        public UrlBuilder AddQuery(string key, object value)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key. The builder is returned
            // so that calls can be chained.
            _query.Add(key, value);
            return this;
        }

        public override string ToString()
        {
            string url = _authority + "://" + _host;
            if (_port.HasValue)
                url += ":" + _port.ToString();
            return this.AppendQuery(url);
        }

        string AppendQuery(string url)
        {
            if (_query.Count == 0)
                return url;

            url += "?";

            var appendSeparator = false;
            foreach (var key in _query.Keys)
            {
                if (appendSeparator)
                    url += "&";

                // The key and value are URL-encoded, and a null value throws when ToString is
                // called on it.
                url += HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(_query[key].ToString());
                appendSeparator = true;
            }

            return url;
        }
    }
}
