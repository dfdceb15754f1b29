// Stand-in for UnityEngine.WWW: an HTTP fetch on a task with .NET's HttpClient (http:// through http_proxy).
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	public sealed class WWW : IDisposable
	{
		sealed class EnvProxy : IWebProxy
		{
			readonly Uri mProxy;
			public EnvProxy(Uri proxy) { mProxy = proxy; }
			public ICredentials Credentials { get; set; }
			public Uri GetProxy(Uri destination) { return IsBypassed(destination) ? destination : mProxy; }
			public bool IsBypassed(Uri host) { return mProxy == null || host.Scheme != "http"; }
		}

		internal static readonly HttpClient sClient = MakeClient();
		volatile bool mDone;
		byte[] mBytes = new byte[0];
		Texture2D mTexture;

		static HttpClient MakeClient()
		{
			string p = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
			var handler = new HttpClientHandler();
			if (!string.IsNullOrEmpty(p))
			{
				handler.Proxy = new EnvProxy(new Uri(p.Contains("://") ? p : "http://" + p));
				handler.UseProxy = true;
			}
			return new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
		}

		public WWW(string url)
		{
			this.url = url;
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage r = await sClient.GetAsync(url))
					{
						mBytes = await r.Content.ReadAsByteArrayAsync();
						if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				catch (Exception e) { error = e.GetBaseException().Message; }
				mDone = true;
			});
		}

		public ThreadPriority threadPriority = ThreadPriority.Normal;
		public string url { get; private set; }
		public bool isDone { get { return mDone; } }
		public string error { get; private set; }
		public byte[] bytes { get { return mDone ? mBytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture
		{
			get
			{
				if (mTexture == null)
				{
					mTexture = new Texture2D(2, 2);
					if (mDone) mTexture.LoadImage(mBytes);
				}
				return mTexture;
			}
		}

		/// <summary>
		/// This is empty in this stub, so the task keeps running, while Unity's Dispose aborts a
		/// download in progress.
		/// </summary>
		public void Dispose() { }
	}
}
