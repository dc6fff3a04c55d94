/*
 * Loads the image at a URL into a Texture2D and passes it to the callback. DownLoad first looks
 * for a cache file named from the URL and reads it when present. Otherwise it downloads the image
 * on the owner's coroutine, writes the file, then decodes it. Cache pairs the owner and the
 * callback before any DownLoad call.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// An image by URL (the WeChat head image): read from its cache file in persistentDataPath when
/// there, else downloaded on the owner's coroutine and saved; then handed to the callback.
/// </summary>
public class MoneyCacheImage
{
    private MonoBehaviour _owner;
    private Action<Texture2D> _callback;

    public static MoneyCacheImage Cache(MonoBehaviour owner, Action<Texture2D> callback)
    {
        MoneyCacheImage cache = new MoneyCacheImage();
        cache._owner = owner;
        cache._callback = callback;
        return cache;
    }

    public void DownLoad(string url)
    {
        string path = GetCachePath(url);
        // A cached file is decoded and handed over within this call, without any request.
        if (File.Exists(path))
        {
            ShowImage(File.ReadAllBytes(path));
            return;
        }
        _owner.StartCoroutine(IDownLoad(url, path));
    }

    IEnumerator IDownLoad(string url, string path)
    {
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            yield return request.SendWebRequest();
            // On failure the error is logged, nothing is written and the callback is not called.
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debug.LogError("MoneyCacheImage download failed " + url + " " + request.error);
                yield break;
            }
            byte[] data = request.downloadHandler.data;
            // Creates the ImageCache folder on the first download; it does nothing if the folder
            // already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
            ShowImage(data);
        }
    }

    void ShowImage(byte[] data)
    {
        // The 2x2 size is only a placeholder, because LoadImage resizes the texture to the decoded
        // image.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(data);
        _callback(texture);
    }

    // 缓存文件名是 url 的 md5
    static string GetCachePath(string url)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(url));
            // The hash is 32 hex characters once the dashes are removed, so the same URL always
            // maps to the same file.
            return Application.persistentDataPath + "/ImageCache/" + BitConverter.ToString(hash).Replace("-", "");
        }
    }
}
