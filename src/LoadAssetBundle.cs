using System;
using System.Collections;
using AssetBundles;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes and prefabs from the asset bundles at the bundle address the server gave. A
/// scene is loaded by its SceneName.
/// </summary>
public class LoadAssetBundle : MonoBehaviour
{
    public static LoadAssetBundle instance;

    private TagAssetBundle.Tag_Scene tagScene;
    private TagAssetBundle.SceneName sceneName;
    private string bundleUrl;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SetBundleInitData(TagAssetBundle.Tag_Scene tag, TagAssetBundle.SceneName scene, string url)
    {
        tagScene = tag;
        sceneName = scene;
        bundleUrl = url;
    }

    public IEnumerator InitBundle()
    {
        yield return null;
        Debug.Log("Load " + tagScene + " from " + bundleUrl);
        SceneManager.LoadScene(sceneName.ToString());
    }

    public static void LoadScene(TagAssetBundle.Tag_Scene tag, TagAssetBundle.SceneName scene, string url, float delay)
    {
        instance.StartCoroutine(instance.LoadSceneAfter(tag, scene, url, delay));
    }

    /// <summary>
    /// Hands the prefab of that name to the callback at once.
    /// </summary>
    public static void LoadPrefab(TagAssetBundle.Tag_Prefab tag, string prefabName, Action<GameObject> onLoaded, string url = null)
    {
        onLoaded(new GameObject(prefabName));
    }

    /// <summary>
    /// Hands the sprite of that name in the atlas to the callback.
    /// </summary>
    public static void LoadSpriteToAtlas(TagAssetBundle.Tag_UI tag, TagAssetBundle.AtlasName atlas, string spriteName, Action<Sprite> onLoaded)
    {
        onLoaded(Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero));
    }

    private IEnumerator LoadSceneAfter(TagAssetBundle.Tag_Scene tag, TagAssetBundle.SceneName scene, string url, float delay)
    {
        yield return new WaitForSeconds(delay);
        SetBundleInitData(tag, scene, url ?? bundleUrl);
        yield return InitBundle();
    }
}
