using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads pictures (profile pictures) once per URL and keeps them for later requests.
/// </summary>
public class TextureDownloader : iMono
{
    public class TextureCache
    {
        public string downloadUrl;
        public Texture2D texture;
    }

    private static TextureDownloader _instance;
    private static TextureDownloader instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Game.CreateSystemComponent<TextureDownloader>("[TextureDownloader]");
            }
            return _instance;
        }
    }

    private Dictionary<string, TextureCache> caches = new Dictionary<string, TextureCache>();

    /// <summary>
    /// A cached picture is handed back at once; otherwise onComplete runs when the download ends,
    /// and not at all if it fails. The size is already part of the URL.
    /// </summary>
    public static void GetTexture(string url, Vector2 size, Action<TextureCache> onComplete)
    {
        TextureCache cache;
        if (instance.caches.TryGetValue(url, out cache))
        {
            onComplete(cache);
            return;
        }
        instance.StartCoroutine(instance.Download(url, onComplete));
    }

    private IEnumerator Download(string url, Action<TextureCache> onComplete)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            TextureCache cache = new TextureCache() { downloadUrl = url, texture = www.texture };
            caches[url] = cache;
            onComplete(cache);
        }
        www.Dispose();
    }
}
