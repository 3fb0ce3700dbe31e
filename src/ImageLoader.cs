/*
 * Coroutines that download a picture with WWW and set it as an Image's sprite; LoadCapcha is the
 * same download without a callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads a picture from the web into an image: avatars and captchas.
/// </summary>
public static class ImageLoader
{
    public static IEnumerator HTTPLoadImage(Image target, string url, Action<Sprite> onLoaded)
    {
        if (string.IsNullOrEmpty(url))
        {
            yield break;
        }
        WWW www = new WWW(url);
        yield return www;
        // On a download error, or when the Image was destroyed meanwhile, nothing is set and the
        // callback never runs.
        if (string.IsNullOrEmpty(www.error) && target != null)
        {
            target.sprite = Sprite.Create(www.texture, new Rect(0f, 0f, www.texture.width, www.texture.height), Vector2.zero);
            if (onLoaded != null)
            {
                onLoaded(target.sprite);
            }
        }
    }

    public static IEnumerator LoadCapcha(Image target, string url)
    {
        return HTTPLoadImage(target, url, null);
    }
}
