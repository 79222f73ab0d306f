using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;

/// <summary>
/// Downloads avatar images off the main thread and keeps them by address for the session.
/// </summary>
public class ImageDownloader
{
    private static ImageDownloader _instance;

    private readonly Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();

    public static ImageDownloader Instance
    {
        get { return _instance ?? (_instance = new ImageDownloader()); }
    }

    public Texture2D LoadImageFromCache(string url)
    {
        Texture2D image;
        return cache.TryGetValue(url, out image) ? image : null;
    }

    /// <summary>
    /// Shows the downloaded image in texture instead of the placeholder; on a failed download the
    /// placeholder stays.
    /// </summary>
    public IEnumerator LoadImage(UITexture texture, UISprite placeholder, string url)
    {
        byte[] data = null;
        var done = false;
        Loom.StartSingleThread(() =>
        {
            try
            {
                using (var client = new WebClient())
                {
                    data = client.DownloadData(url);
                }
            }
            catch (WebException e)
            {
                LogUtil.W(this, "Image download failed: " + e.Message);
            }
            done = true;
        });
        while (!done)
        {
            yield return null;
        }
        if (data != null)
        {
            var image = new Texture2D(2, 2) { name = url };
            image.LoadImage(data);
            cache[url] = image;
            texture.mainTexture = image;
            texture.enabled = true;
            if (placeholder != null)
            {
                placeholder.enabled = false;
            }
        }
    }
}
