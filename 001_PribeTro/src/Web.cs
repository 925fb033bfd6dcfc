/*
 * Wraps the HTTP work of the updater. UrlBuilder composes a query string, ReadWebContent fetches
 * text, and Download saves a file either through DownloadDialog or directly with WebClient. Both
 * request paths send UserAgent and turn any exception into an empty string or false.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Web;

namespace PribeTro
{
    public class Web
    {
        public class UrlBuilder
        {
            public string BaseUrl;
            /// <summary>
            /// Rebuilt on each read: the first parameter takes '?', later ones '&amp;', and names
            /// and values are URL-encoded, so base "u" with app="A B" and version="1" gives
            /// "u?app=A+B&amp;version=1".
            /// </summary>
            public string Url
            {
                get
                {
                    string url = BaseUrl;
                    char separator = '?';
                    foreach(KeyValuePair<string, string> param in _Params)
                    {
                        url = url + separator + HttpUtility.UrlEncode(param.Key) + "=" + HttpUtility.UrlEncode(param.Value);
                        separator = '&';
                    }
                    return url;
                }
            }
            /// <summary>
            /// Adding the same name twice throws from Dictionary.Add.
            /// </summary>
            private Dictionary<string, string> _Params = new Dictionary<string, string>();

            public UrlBuilder(string baseUrl = "")
            {
                BaseUrl = baseUrl;
            }

            /// <summary>
            /// value2 acts as a default meaning "leave out"; AddParameter("type", "", string.Empty)
            /// adds nothing.
            /// </summary>
            public void AddParameter(string name, object value, object value2 = null)
            {
                if(value2 == null || !value.Equals(value2))
                {
                    _Params.Add(name, value.ToString());
                }
            }
        }

        internal const string UserAgent = "Mozilla/5.0 (compatible; PribeTro)";

        public static string ReadWebContent(string url)
        {
            try
            {
                using(WebClient wc = new WebClient())
                {
                    wc.Headers.Add("User-Agent", UserAgent);
                    return wc.DownloadString(url);
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// fileName is used only on the dialog path.
        /// </summary>
        public static bool Download(string url, string filePath, bool dialog = false, string fileName = "")
        {
            if(dialog)
            {
                DownloadDialog downloadDialog = new DownloadDialog();
                return downloadDialog.Start(url, filePath, fileName);
            }
            else
            {
                try
                {
                    using(WebClient wc = new WebClient())
                    {
                        wc.Headers.Add("User-Agent", UserAgent);
                        wc.DownloadFile(url, filePath);
                        return true;
                    }
                }
                catch
                {
                }
            }
            return false;
        }
    }
}
