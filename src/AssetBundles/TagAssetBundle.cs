namespace AssetBundles
{
    /// <summary>
    /// Names of the bundles and of what they hold.
    /// </summary>
    public class TagAssetBundle
    {
        public enum Tag_Scene { TAG_SCENE_LOGIN, TAG_SCENE_DUACHO, TAG_SCENE_HOME }

        public enum SceneName { LOGIN_SCENE, DOG_RACING_SCENE, HOME_SCENE }

        public enum Tag_Prefab { TAG_PREFAB_HOME, TAG_PREFAB_MINIGAME, TAG_PREFAB_ANGRYBIRD }
    }
}
