/*
 * Checks the promotion download manager against a real HTTP listener on the loopback address. Each
 * fetch starts a coroutine on a throwaway MonoBehaviour, and Run steps the host's frames until the
 * callback fires. The assertions then look at the parsed result, the files written under
 * temporaryCachePath and the server's request count. Tests change the served bytes or stop the
 * server between fetches, so a result that stays the same, or a count that does not rise, shows
 * the answer came from the disk cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using RenreRia.EmbeddedAdvertising;
using UnityEngine;
using Xunit;

// The promotion data as the library's user fetches it: coroutines started on a MonoBehaviour, the
// index and images served from this machine.
public class EmbeddedAdvertisingTests
{
	/// <summary>
	/// An empty component: it exists only so StartCoroutine has a MonoBehaviour to run on.
	/// </summary>
	class AdRunner : MonoBehaviour { }

	// A listener on 127.0.0.1 serving fixed answers by path; counts the requests it gets.
	sealed class Server : IDisposable
	{
		readonly HttpListener m_Listener = new HttpListener();
		public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
		/// <summary>
		/// Incremented on the serving thread for every request, found or not, so a test can tell a
		/// network read from a cache read.
		/// </summary>
		public int Requests;
		public readonly string Url;

		public Server()
		{
			// Binding to port 0 lets the OS pick a free port; the probe is stopped at once so the
			// HttpListener can take that same port.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			m_Listener.Prefixes.Add(Url);
			m_Listener.Start();
			// A background thread, so a listener left blocked in GetContext does not keep the test
			// process alive.
			new Thread(Serve) { IsBackground = true }.Start();
		}

		void Serve()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext c;
				// GetContext throws once Dispose closes the listener; returning here is how the
				// serving thread ends.
				try { c = m_Listener.GetContext(); } catch (Exception) { return; }
				Interlocked.Increment(ref Requests);
				byte[] body;
				// The key includes the leading slash, e.g. "/ads/index.json"; a missing key leaves
				// body null and gives a 404 with no body.
				lock (Files) Files.TryGetValue(c.Request.Url.AbsolutePath, out body);
				c.Response.StatusCode = body != null ? 200 : 404;
				if (body != null) c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
		}

		public void Dispose() { m_Listener.Close(); }
	}

	// Runs the coroutine as the user's MonoBehaviour would, stepping frames until the callback ran.
	static T Run<T>(Func<Action<T>, IEnumerator> start) where T : class
	{
		bool called = false;
		T result = null;
		var runner = new GameObject("ads").AddComponent<AdRunner>();
		runner.StartCoroutine(start(r => { called = true; result = r; }));
		var clock = Stopwatch.StartNew();
		// Gives up after 10 seconds; the 1 ms sleep leaves time for the serving thread between
		// frames.
		while (!called && clock.ElapsedMilliseconds < 10000) { Host.Step(); Thread.Sleep(1); }
		Assert.True(called, "callback never ran");
		// A coroutine that threw is logged by the host rather than thrown here, so the log is
		// checked as well.
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
		// May be null, which is how the manager reports a failed or rejected fetch.
		return result;
	}

	static TallenorAdIndexData ReadIndex(string url)
	{
		// A new manager per call, so only the files on disk carry over from one fetch to the next.
		return Run<TallenorAdIndexData>(done => new TallenorAdDownloadManager().DownloadIndexData(url, done));
	}

	static Texture2D FetchImage(string url, int version)
	{
		return Run<Texture2D>(done => new TallenorAdDownloadManager().DownloadImage(url, version, done));
	}

	static byte[] Index(string version)
	{
		// The version is spliced in raw, so callers pass a JSON literal with its quotes. The
		// second app has only English strings, and the trailing bare 7 is not an app; the first
		// test expects two apps, so that entry is dropped.
		return Encoding.UTF8.GetBytes(@"{""version"":" + version + @",""time"":""2026-12-01"",""main_app_id"":101,""loop_delay"":5.5,
			""more_apps"":[
				{""bundle_id"":""com.example.zoo"",""bundle_id_ios"":""com.example.zoo.ios"",""url_scheme"":""zoo://"",
				 ""id"":1,""id_ios"":2,""icon"":""zoo.png"",""icon_googleplay"":""zoo_gp.png"",
				 ""name"":{""en"":""Zoo"",""ja"":""Doubutsuen""},""content_image"":{""en"":""zoo_en.png"",""ja"":""zoo_ja.png""}},
				{""bundle_id"":""com.example.farm"",""name"":{""en"":""Farm""},""content_image"":{""en"":""farm.png""}},
				7]}");
	}

	static byte[] Png(int w, int h, Color c)
	{
		var t = new Texture2D(w, h);
		t.SetPixels(Enumerable.Repeat(c, w * h).ToArray());
		return t.EncodeToPNG();
	}

	[Fact]
	public void IndexParsesForPlatformAndLanguageThenFallsBackToCache()
	{
		Host.Reset();
		Host.SetPlatform(RuntimePlatform.IPhonePlayer);
		Host.SetLanguage(SystemLanguage.Japanese);
		string cache = Application.temporaryCachePath + "/index_.json", url;
		using (var server = new Server())
		{
			url = server.Url + "ads/index.json";
			server.Files["/ads/index.json"] = Index(@"""0.2""");
			// With version "0.2" the callback gets null and no cache file is written.
			Assert.Null(ReadIndex(url));
			Assert.False(File.Exists(cache));

			server.Files["/ads/index.json"] = Index(@"""0.1""");
			var index = ReadIndex(url);
			Assert.Equal("2026-12-01", index.UpdateTime);
			Assert.Equal(101, index.MainAppId);
			Assert.Equal(5.5, index.LoopDelay);
			Assert.Equal(2, index.AppDatas.Count);
			var zoo = index.AppDatas[0];
			// On iPhone the _ios fields win: bundle_id_ios, and id 2 rather than 1; the icon stays
			// the plain one, not icon_googleplay.
			Assert.Equal("com.example.zoo.ios", zoo.BundleId);
			Assert.Equal("zoo://", zoo.UrlScheme);
			Assert.Equal(2, zoo.Id);
			Assert.Equal("zoo.png", zoo.Icon);
			Assert.Equal("Doubutsuen", zoo.Name);
			Assert.Equal("zoo_ja.png", zoo.ContentImage);
			// With Japanese set, the second app, which has no ja entry, still gets its English
			// name and image.
			Assert.Equal("Farm", index.AppDatas[1].Name);
			Assert.Equal("farm.png", index.AppDatas[1].ContentImage);
			Assert.Equal(server.Files["/ads/index.json"], File.ReadAllBytes(cache));

			// Offline, the network is not tried and the cached copy is read.
			Host.SetInternet(NetworkReachability.NotReachable);
			Assert.Equal("Doubutsuen", ReadIndex(url).AppDatas[0].Name);
			// Two requests: the two online reads; the offline read made none.
			Assert.Equal(2, server.Requests);
			Host.SetInternet(NetworkReachability.ReachableViaLocalAreaNetwork);
			server.Dispose();

			// With the server closed, the network read fails and the cached index is returned
			// instead.
			var cached = ReadIndex(url);
			Assert.Equal(new[] { "Doubutsuen", "Farm" }, cached.AppDatas.Select(a => a.Name));
		}

		Host.Reset();
		// After Host.Reset, with the server gone, the same URL yields null, so no cached index was
		// found.
		Assert.Null(ReadIndex(url));
	}

	[Fact]
	public void ImageComesFromCacheElseNetworkAndIsCachedByVersion()
	{
		Host.Reset();
		using (var server = new Server())
		{
			string url = server.Url + "img/icon.png";
			server.Files["/img/icon.png"] = Png(2, 1, Color.red);
			var image = FetchImage(url, 3);
			Assert.Equal(2, image.width);
			Assert.Equal(Color.red, image.GetPixel(1, 0));
			// The cache name is the URL's file name with the version before the extension:
			// icon.png at version 3 becomes icon_3.png.
			Assert.Equal(server.Files["/img/icon.png"], File.ReadAllBytes(Application.temporaryCachePath + "/icon_3.png"));
			Assert.Equal(1, server.Requests);

			server.Files["/img/icon.png"] = Png(4, 4, Color.blue);
			// Same version, new bytes on the server: the result is still the 2-wide red image and
			// no request is made, so a cached version is served from disk.
			Assert.Equal(2, FetchImage(url, 3).width);
			Assert.Equal(1, server.Requests);

			// A new version misses the cache and fetches the 4×4 image.
			Assert.Equal(4, FetchImage(url, 4).width);
			Assert.Equal(2, server.Requests);

			server.Dispose();
			Assert.Null(FetchImage(url, 5));
			// A failed download writes no cache file for its version.
			Assert.False(File.Exists(Application.temporaryCachePath + "/icon_5.png"));
		}
	}
}
