// Stand-in of the Unity engine (UnityEngine.WWW), written from the callers in src/.
using System;
using System.Net;
using System.Text;

namespace UnityEngine
{
	// A real download through System.Net.WebClient, in the background; isDone turns true when it ends.
	public class WWW
	{
		readonly object m_Lock = new object();
		byte[] m_Bytes = new byte[0];
		string m_Error;
		float m_Progress;
		volatile bool m_Done;

		public WWW(string url)
		{
			var client = new WebClient();
			client.DownloadProgressChanged += (s, e) =>
			{
				lock (m_Lock) if (e.TotalBytesToReceive > 0) m_Progress = (float)e.BytesReceived / e.TotalBytesToReceive;
			};
			client.DownloadDataCompleted += (s, e) =>
			{
				lock (m_Lock)
				{
					if (e.Error != null) m_Error = ErrorText(e.Error);
					else if (e.Cancelled) m_Error = "Aborted";
					else m_Bytes = e.Result ?? new byte[0];
					m_Progress = 1f;
				}
				m_Done = true;
				client.Dispose();
			};
			try
			{
				client.DownloadDataAsync(new Uri(url));
			}
			catch (Exception e)
			{
				m_Error = ErrorText(e);
				m_Done = true;
				client.Dispose();
			}
		}

		// "404 Not Found" for an HTTP status, else the failure's message
		static string ErrorText(Exception e)
		{
			if (e is WebException we && we.Response is HttpWebResponse r)
				return (int)r.StatusCode + " " + r.StatusDescription;
			return e.InnerException != null ? e.InnerException.Message : e.Message;
		}

		public bool isDone => m_Done;

		public float progress { get { lock (m_Lock) return m_Progress; } }

		public string error { get { lock (m_Lock) return m_Error; } }

		public byte[] bytes { get { lock (m_Lock) return m_Bytes; } }

		// UTF-8, without a byte order mark
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
	}
}
