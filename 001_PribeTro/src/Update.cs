/*
 * Checks a remote update service and, when asked, downloads and runs the installer it names.
 * CheckUpdate builds the query with Web.UrlBuilder, fetches it with Web.ReadWebContent and parses
 * the JSON reply into the properties and the Urls map. GetUrl, OpenUrl and DownloadAndInstall only
 * read that state, so they find nothing to act on until CheckUpdate has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using fastJSON;

namespace PribeTro
{
    public class Update
    {
        /// <summary>
        /// Each member, lowercased, is the key looked up in Urls, e.g. History becomes "history".
        /// </summary>
        public enum UrlType
        {
            File, History, Licence, Privacy, Web
        }

        /// <summary>
        /// Read on every access, so a changed environment variable takes effect on the next check.
        /// </summary>
        private static string ApiUrl => Environment.GetEnvironmentVariable("PRIBETRO_API_URL") ?? "https://api.zennonia.example/update.html";

        public string AppName { get; private set; }
        public string Version { get; private set; }
        public string FileName { get; private set; }
        public string FileArg { get; private set; }
        public Dictionary<string, string> Urls { get; private set; }
        public bool UpdateAvailable { get; private set; }

        public Update(string appName)
        {
            AppName = appName;
            Urls = new Dictionary<string, string>();
        }

        public bool CheckUpdate(string version = "", string channel = "", string type = "", string language = "")
        {
            Web.UrlBuilder builder = new Web.UrlBuilder(ApiUrl);
            builder.AddParameter("app", AppName);
            // Optional values are sent only when they differ from the empty string, while "app" is
            // always sent.
            builder.AddParameter("version", version, string.Empty);
            builder.AddParameter("channel", channel, string.Empty);
            builder.AddParameter("type", type, string.Empty);
            builder.AddParameter("lang", language, string.Empty);

            // A failed request yields an empty string, which fails to parse and so makes the
            // method return false.
            string apiContent = Web.ReadWebContent(builder.Url);
            try
            {
                // A missing key or a reply of the wrong shape throws here and is caught below, but
                // properties assigned before the failure keep their new values.
                Dictionary<string, object> info = (Dictionary<string, object>)JSON.Parse(apiContent);
                Version = Convert.ToString(info["version"]);
                FileName = Convert.ToString(info["filename"]);
                FileArg = Convert.ToString(info["filearg"]);
                Urls.Clear();
                foreach(KeyValuePair<string, object> urlPair in (Dictionary<string, object>)info["urls"])
                {
                    Urls.Add(urlPair.Key, Convert.ToString(urlPair.Value));
                }
                UpdateAvailable = Convert.ToBoolean(info["update"]);
                // True means the reply was parsed, not that an update exists; UpdateAvailable
                // carries that.
                return true;
            }
            catch
            {
            }
            return false;
        }

        public string GetUrl(string key)
        {
            if(!Urls.ContainsKey(key))
            {
                return string.Empty;
            }
            return Urls[key];
        }

        public string GetUrl(UrlType urlType)
        {
            // Rejects integers cast to UrlType that match no member.
            if(!Enum.IsDefined(typeof(UrlType), urlType))
            {
                return string.Empty;
            }
            return GetUrl(urlType.ToString().ToLower());
        }

        public void OpenUrl(string key)
        {
            if(Urls.ContainsKey(key))
            {
                Process.Start(Urls[key]);
            }
        }

        public void OpenUrl(UrlType urlType)
        {
            if(Enum.IsDefined(typeof(UrlType), urlType))
            {
                OpenUrl(urlType.ToString().ToLower());
            }
        }

        public bool DownloadAndInstall()
        {
            string[] validExtensions = { ".exe", ".msi" };
            // Only installer names ending in .exe or .msi, in any case, are accepted; "Setup.EXE"
            // passes, "setup.zip" does not.
            if(string.IsNullOrEmpty(FileName) || Array.IndexOf(validExtensions, Path.GetExtension(FileName).ToLowerInvariant()) < 0)
            {
                return false;
            }
            string downloadUrl = GetUrl(UrlType.File);
            if(string.IsNullOrEmpty(downloadUrl))
            {
                return false;
            }
            string tempPath = Path.GetFullPath(Path.GetTempPath());
            string downloadPath = Path.GetFullPath(Path.Combine(tempPath, FileName));
            // A FileName such as "..\\x.exe", or a rooted path that Path.Combine returns
            // unchanged, resolves outside the temp folder and is refused.
            if(!downloadPath.StartsWith(tempPath, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // Passing true routes the download through the progress dialog.
            if(!Web.Download(downloadUrl, downloadPath, true))
            {
                return false;
            }
            if(!File.Exists(downloadPath))
            {
                return false;
            }
            // FileArg from the reply is given to the installer as its command line.
            Process.Start(downloadPath, FileArg);
            return true;
        }
    }
}
