/*
 * Fetches the promotion index and app images as coroutines over WWW, caching responses in the
 * temporary cache folder. The index prefers the network and falls back to the cache. Images prefer
 * the cache and use the network only when no cached copy exists. Each coroutine ends by handing
 * its result to the callback, or null on failure.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using Boomlagoon.JSON;

namespace RenreRia.EmbeddedAdvertising
{
	internal class TallenorAdDownloadManager
	{		
		public IEnumerator DownloadIndexData(string pUrl, Action<TallenorAdIndexData> pEndAction)
		{
			string tUrlLocaltion = null;
			TallenorAdIndexData indexData = null;
			
			// Path.GetExtension keeps the dot, so ".../index.json" is cached as "index_.json".
			string cachePath = UnityEngine.Application.temporaryCachePath + "/" + Path.GetFileNameWithoutExtension(pUrl) + "_" + Path.GetExtension(pUrl);
			// The cache location is noted before downloading so that it can be read if the network
			// attempt fails.
			if (File.Exists(cachePath))
			{
				tUrlLocaltion = RenreRia.GlobalCommon.BrideTixSpecialSettings.LocalPathProtocalHeader + cachePath;
			}
			
			// The network is tried only when some connection is reported.
			if (UnityEngine.Application.internetReachability != NetworkReachability.NotReachable)
			{
				using(WWW www = new WWW(pUrl))
				{
					yield return www;
					
					if (!string.IsNullOrEmpty(www.error))
					{
						UnityEngine.Debug.LogWarning(this.GetType() + "->DownloadIndexData: www error ["+www.error+"]");
					}
					else 
					{
						JSONObject jo = JSONObject.Parse(www.text);
						if (null == jo)
						{
							UnityEngine.Debug.LogWarning(www.text);
							UnityEngine.Debug.LogWarning(this.GetType() + "->DownloadIndexData: json parse failed.");
						}
						else
						{
							indexData = TallenorAdIndexData.PhaseData(jo);
							if (null == indexData)
							{
								UnityEngine.Debug.LogWarning(this.GetType() + "->DownloadIndexData: index data parse failed.");
							}
							else
							{
								// The cache is overwritten only after the downloaded text has
								// parsed into valid index data, so a bad response leaves the
								// earlier copy in place.
								File.WriteAllBytes(cachePath, www.bytes);
							}
						}
					}
				}
			}
			
			// The cached copy is read only when the network gave no valid data, including when the
			// device is offline.
			if ((null == indexData) && !string.IsNullOrEmpty(tUrlLocaltion))
			{
				using(WWW www = new WWW(tUrlLocaltion))
				{
					yield return www;
					
					if (!string.IsNullOrEmpty(www.error))
					{
						UnityEngine.Debug.LogWarning(this.GetType() + "->DownloadIndexData: www error ["+www.error+"]");
					}
					else 
					{
						JSONObject jo = JSONObject.Parse(www.text);
						if (null == jo)
						{
							UnityEngine.Debug.LogWarning(www.text);
							UnityEngine.Debug.LogWarning(this.GetType() + "->DownloadIndexData: json parse failed.");
						}
						else
						{
							indexData = TallenorAdIndexData.PhaseData(jo);
							if (null == indexData)
							{
								UnityEngine.Debug.LogWarning(this.GetType() + "->DownloadIndexData: index data parse failed.");
							}
						}
					}
				}
			}
			
			// The callback always runs, with null when both sources failed.
			if (null != pEndAction)
			{
				pEndAction(indexData);
			}
		}

		public IEnumerator DownloadImage(string pUrl, int pVersion, Action<Texture2D> pEndAction)
		{
			Texture2D texture = null;
			// The version goes into the file name, so "icon.png" at version 3 is cached as
			// "icon_3.png". A new version misses the cache and is downloaded again.
			string cachePath = UnityEngine.Application.temporaryCachePath + "/" + 
				Path.GetFileNameWithoutExtension(pUrl) + "_" + 
				pVersion + 
				Path.GetExtension(pUrl);
			// An existing cached copy replaces the URL, so no network request is made for it.
			if (File.Exists(cachePath))
			{
				pUrl = RenreRia.GlobalCommon.BrideTixSpecialSettings.LocalPathProtocalHeader + cachePath;
			}
			
			using(WWW www = new WWW(pUrl))
			{
				yield return www;
				
				if (!string.IsNullOrEmpty(www.error))
				{
					UnityEngine.Debug.LogWarning(this.GetType() + "->DownloadIndexData: www error ["+www.error+"]");
				}
				else 
				{
					// A non-readable texture cannot be read back on the CPU, for example with
					// GetPixels.
					texture = www.textureNonReadable;
					// The bytes are written even when they came from the cache, which rewrites the
					// same file.
					File.WriteAllBytes(cachePath, www.bytes);
				}
			}
			
			if (null != pEndAction)
			{
				pEndAction(texture);
			}
		}
	}
}
