// Stand-in for Unity's UnityEngine.WWW (engine code, not available here): reads file:// paths and URLs on hosts the host mapped
// to local folders (StandInPlatform.MapHost); any other URL fails as with no connection. Done one frame after it was made.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly string m_Url;
        private readonly int m_StartFrame;
        private bool m_Resolved;
        private byte[] m_Bytes;
        private string m_Error;

        public WWW(string url)
        {
            m_Url = url;
            m_StartFrame = Time.frameCount;
        }

        public string url
        {
            get { return m_Url; }
        }

        public bool isDone
        {
            get
            {
                if (m_Resolved)
                {
                    return true;
                }
                if (Time.frameCount == m_StartFrame)
                {
                    return false;
                }
                Resolve();
                return true;
            }
        }

        public float progress
        {
            // This jumps from 0 straight to 1, while Unity's progress also reports fractions while
            // a download is under way.
            get { return isDone ? 1f : 0f; }
        }

        // null while loading and on success.
        public string error
        {
            get { return isDone ? m_Error : null; }
        }

        public byte[] bytes
        {
            get { return isDone && m_Bytes != null ? m_Bytes : new byte[0]; }
        }

        public string text
        {
            get
            {
                if (!isDone || m_Bytes == null)
                {
                    return "";
                }
                return Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF');
            }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        /// <summary>
        /// The body is empty here, while Unity's Dispose aborts a request still running and frees
        /// its data.
        /// </summary>
        public void Dispose()
        {
        }

        private void Resolve()
        {
            m_Resolved = true;
            Uri uri;
            if (string.IsNullOrEmpty(m_Url) || !Uri.TryCreate(m_Url, UriKind.Absolute, out uri))
            {
                m_Error = "Malformed URL";
                return;
            }

            string path = null;
            if (uri.IsFile)
            {
                path = uri.LocalPath;
            }
            else if (uri.Scheme == "http" || uri.Scheme == "https")
            {
                string folder = StandInPlatform.FolderForHost(uri.Host);
                if (folder == null || !StandInPlatform.Reachable)
                {
                    m_Error = "Cannot resolve destination host";
                    return;
                }
                path = PathInFolder(folder, Uri.UnescapeDataString(uri.AbsolutePath));
                if (path == null || !File.Exists(path))
                {
                    m_Error = "404 Not Found";
                    return;
                }
            }
            else
            {
                m_Error = "Unsupported protocol";
                return;
            }

            if (!File.Exists(path))
            {
                m_Error = "Cannot connect to destination host";
                return;
            }
            m_Bytes = File.ReadAllBytes(path);
        }

        // The file under folder for a URL path, or null when the path would leave the folder.
        private static string PathInFolder(string folder, string urlPath)
        {
            string root = Path.GetFullPath(folder);
            string full = Path.GetFullPath(Path.Combine(root, urlPath.TrimStart('/')));
            string rootWithSeparator = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
            return full.StartsWith(rootWithSeparator, StringComparison.Ordinal) ? full : null;
        }
    }
}
