// Stand-in for UnityEngine's WWW, WebCamTexture/WebCamDevice, Caching and Handheld: WWW reads
// file:// URLs and http(s) on localhost only (other hosts answer "no network"; a bare path, with
// no scheme, is a malformed URL as on a device); the web camera is a device stand-in with one
// front and one back camera giving blank frames.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    // A coroutine that yields a WWW waits until it is done.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient();
        readonly Task<byte[]> m_Task;
        byte[] m_Bytes;
        string m_Error;
        Texture2D m_Texture;

        public WWW(string url)
        {
            Uri uri;
            if (string.IsNullOrEmpty(url) || !url.Contains("://") || !Uri.TryCreate(url, UriKind.Absolute, out uri)) { m_Error = "malformed URL: " + url; return; }
            if (uri.IsFile)
            {
                string path = uri.LocalPath;
                if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
                else m_Error = "Couldn't open file " + path;
            }
            else if ((uri.Scheme == "http" || uri.Scheme == "https") && (uri.IsLoopback || uri.Host == "localhost"))
                m_Task = s_Http.GetByteArrayAsync(uri);
            else
                m_Error = "no network";
        }

        public bool isDone { get { Finish(); return m_Task == null || m_Task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { Finish(); return m_Error; } }
        public byte[] bytes { get { Finish(); return m_Bytes ?? new byte[0]; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        // The downloaded image; an undecodable answer gives a blank 8x8 texture, like Unity's
        // placeholder.
        public Texture2D texture
        {
            get
            {
                if (!isDone) return null;
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(8, 8);
                    m_Texture.LoadImage(bytes);
                }
                return m_Texture;
            }
        }

        public Texture2D textureNonReadable { get { return texture; } }

        public void Dispose() { }

        void Finish()
        {
            if (m_Task == null || !m_Task.IsCompleted || m_Bytes != null || m_Error != null) return;
            if (m_Task.IsCompletedSuccessfully) m_Bytes = m_Task.Result;
            else m_Error = m_Task.Exception != null ? m_Task.Exception.GetBaseException().Message : "request failed";
        }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        int m_ReqW, m_ReqH;

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            m_ReqW = requestedWidth;
            m_ReqH = requestedHeight;
        }

        public static WebCamDevice[] devices
        {
            get
            {
                return new[]
                {
                    new WebCamDevice { name = "Front Camera", isFrontFacing = true },
                    new WebCamDevice { name = "Back Camera", isFrontFacing = false },
                };
            }
        }

        public bool isPlaying { get; private set; }

        // 16x16 until the camera first plays, then the requested size.
        bool m_Started;
        public override int width { get { return m_Started ? m_ReqW : 16; } }
        public override int height { get { return m_Started ? m_ReqH : 16; } }

        public void Play() { isPlaying = true; m_Started = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Caching
    {
        public static bool CleanCache() { return true; }
    }

    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

    public class Handheld
    {
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }
}
