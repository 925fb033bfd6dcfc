// Stand-in for the fastJSON package (not served by NuGet here): only what PribeTro calls,
// handed on to the framework's JavaScriptSerializer.
using System.Web.Script.Serialization;

namespace fastJSON
{
    public static class JSON
    {
        /// <summary>
        /// Parse JSON text: objects come back as Dictionary&lt;string, object&gt;, arrays as object[]
        /// </summary>
        public static object Parse(string json)
        {
            return new JavaScriptSerializer().DeserializeObject(json);
        }
    }
}
