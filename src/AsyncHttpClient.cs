/*
 * Downloads a slot's bundle to its own file in the persistent data folder on a Loom thread.
 * Success calls loadedAction and a WebException calls errorHandler, both on that thread; a failed
 * download's file is deleted before errorHandler runs.
 */
using System;
using System.IO;
using System.Net;
using UnityEngine;

/// <summary>
/// Downloads a slot's bundle into the game's data folder off the main thread, reporting progress,
/// completion or the transport's error.
/// </summary>
public static class AsyncHttpClient
{
    public static string GetSlotPath(string slotId)
    {
        return Path.Combine(Application.persistentDataPath, "slots", slotId + ".unity3d");
    }

    public static void DownloadSlot(string url, string slotId, Action<WebException> errorHandler, Action loadedAction, DownloadProgressChangedEventHandler progressHandler)
    {
        var path = GetSlotPath(slotId);
        Loom.StartSingleThread(() =>
        {
            try
            {
                // The slots folder may not exist yet, and the download needs it to write the file.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var client = new WebClient())
                {
                    client.DownloadProgressChanged += progressHandler;
                    // Blocking here means loadedAction runs only once the whole file is written.
                    client.DownloadFileTaskAsync(new Uri(url), path).GetAwaiter().GetResult();
                }
                loadedAction();
            }
            catch (WebException e)
            {
                File.Delete(path);
                errorHandler(e);
            }
        });
    }
}
