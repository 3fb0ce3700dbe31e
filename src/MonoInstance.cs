using UnityEngine;

/// <summary>
/// The global object that hosts coroutines started outside a view (replies and pushes) and
/// services the connection every frame. It lives across scenes.
/// </summary>
public class MonoInstance : MonoBehaviour
{
    public static MonoInstance Instance;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        Network.Network.Service();
    }
}
