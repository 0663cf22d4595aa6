/*
 * LoadImage answers at once from the in-memory cache or queues a Task, and BeginTask starts a
 * download coroutine for the head of the queue only while the working flag is clear. When
 * DownloadImage finishes, TaskComplete clears the flag, turns the texture into a sprite, stores
 * it, answers every queued task for that URL and starts the next download. Failed downloads are
 * stored as null, so later requests for that URL get null from the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Facebook.Unity;
using UnityEngine.Networking;

/// <summary>
/// Scene singleton that downloads images one at a time and keeps each result as a sprite of the
/// whole image in memory, keyed by URL.
/// </summary>
public class WebImageManager : MonoBehaviour
{
		/// <summary>
		/// Set in Awake, so Instance is null until a WebImageManager has awoken; a later one
		/// replaces it.
		/// </summary>
		private static WebImageManager instance;
		private string ImageCachePath;
		private bool working;
		private List<Task> taskList = new List<Task>();
		private Dictionary<string, Sprite> imageCache = new Dictionary<string, Sprite>();
		private Vector2 pivot = new Vector2(0.5f, 0.5f);

		public static WebImageManager Instance
		{
				get { return instance; }
		}

		void Awake()
		{
				instance = this;
				ImageCachePath = Application.persistentDataPath + "/ImageCache";
		}

		public void LoadImage(string url, Action<Sprite> completeAction)
		{
				if (string.IsNullOrEmpty(url))
				{
						completeAction(null);
						return;
				}
				var md5Str = Util.md5(url);
				if (imageCache.ContainsKey(url))
				{
						completeAction(imageCache[url]);
				}
				else
				{
						// The same URL may be queued more than once; a single download serves
						// every copy.
						taskList.Add(new Task(url, completeAction));
				}


				BeginTask();
		}

		private void BeginTask()
		{
				if (!working && taskList.Count > 0)
				{
						working = true;
						// The head task stays queued until TaskComplete removes it together with
						// the others for its URL.
						StartCoroutine(DownloadImage(taskList[0].Url, TaskComplete));
				}
		}

		void TaskComplete(string url, Texture2D texture)
		{
				working = false;
				Sprite sprite = null;
				if (!imageCache.ContainsKey(url))
				{
						if (texture != null)
						{
								// The rect covers the whole texture, whatever size the image has.
								sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), pivot);
						}
						imageCache[url] = sprite;
				}

				// Walks backwards so RemoveAt does not shift unvisited entries: for [A, B, A] and
				// URL A it answers index 2, then index 0, leaving [B].
				for (int i = taskList.Count - 1; i >= 0; i--)
				{
						if (string.Equals(taskList[i].Url, url))
						{
								taskList[i].callback(sprite);
								taskList.RemoveAt(i);
						}
				}
				BeginTask();
		}

		private IEnumerator DownloadImage(string url, Action<string, Texture2D> completeAction)
		{
				WWW www = new WWW(url);
				yield return www;
				if (www.isDone && string.IsNullOrEmpty(www.error))
				{
						completeAction(url, www.texture);
				} else
				{
						completeAction(url, null);
				}
				www.Dispose();
		}

		private bool hasCache(string url)
		{

				return File.Exists(ImageCachePath + "/" + url + ".png");

		}

		private class Task
		{

				public Task(string _url, Action<Sprite> _callback)
				{
						this.Url = _url;
						this.callback = _callback;
				}

				public string Url{ get; set; }

				public Action<Sprite> callback{ get; set; }
		}
}
