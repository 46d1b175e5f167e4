// Stand-in for the Unity engine: WWW. Only file:// URLs and this machine are reached; any other host fails at once, unconnected.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly string m_Url;
        volatile bool m_Done;
        string m_Error;
        byte[] m_Bytes = new byte[0];
        HttpWebRequest m_Request;

        public WWW(string url)
        {
            m_Url = url;
            Uri uri;
            if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                Fail("malformed URL: " + url);
                return;
            }
            if (uri.IsFile) ReadFile(uri.LocalPath);
            else if ((uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) && IsThisMachine(uri.Host)) Fetch(uri);
            else Fail("Cannot connect to destination host " + uri.Host + " (the stand-in engine reaches only file:// and this machine)");
        }

        static bool IsThisMachine(string host)
        {
            host = host.Trim('[', ']');
            return host == "127.0.0.1" || host == "::1" || string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase);
        }

        void Fail(string error)
        {
            m_Error = error;
            m_Done = true;
        }

        void ReadFile(string path)
        {
            try { m_Bytes = File.ReadAllBytes(path); }
            catch (Exception e) { m_Error = "Couldn't open file " + path + ": " + e.Message; }
            m_Done = true;
        }

        void Fetch(Uri uri)
        {
            try
            {
                m_Request = (HttpWebRequest)WebRequest.Create(uri);
                m_Request.Proxy = null;
                m_Request.Timeout = 30000;
            }
            catch (Exception e)
            {
                Fail(e.Message);
                return;
            }
            HttpWebRequest request = m_Request;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                string error = null;
                byte[] data = new byte[0];
                try
                {
                    using (var response = (HttpWebResponse)request.GetResponse())
                    using (var s = response.GetResponseStream())
                    using (var ms = new MemoryStream())
                    {
                        s.CopyTo(ms);
                        data = ms.ToArray();
                    }
                }
                catch (WebException e)
                {
                    var r = e.Response as HttpWebResponse;
                    error = r != null ? ((int)r.StatusCode + " " + r.StatusDescription) : e.Message;
                }
                catch (Exception e) { error = e.Message; }
                m_Bytes = data;
                m_Error = error;
                m_Done = true;
            });
        }

        public bool isDone { get { return m_Done; } }
        /// <summary>
        /// progress only ever reads 0 or 1 in this stub, whereas Unity's WWW reports fractions as a
        /// download proceeds.
        /// </summary>
        public float progress { get { return m_Done ? 1f : 0f; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public string text { get { return m_Done ? Assets.DecodeText(m_Bytes) : ""; } }

        public void Dispose()
        {
            HttpWebRequest r = m_Request;
            if (r != null && !m_Done) { try { r.Abort(); } catch { } }
        }

        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(((int)b).ToString("x2"));
            }
            return sb.ToString();
        }

        public static string UnEscapeURL(string s)
        {
            return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}
