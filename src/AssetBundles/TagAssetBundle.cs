/*
 * Names the bundles' tags, scenes, prefab and UI groups and atlases as enums. Tag_Scene and
 * SceneName each have six members in matching order, and SceneName's members are spelled the same
 * as the scene names the host's scene table registers.
 */
namespace AssetBundles
{
    /// <summary>
    /// Names of the bundles and of what they hold.
    /// </summary>
    public class TagAssetBundle
    {
        public enum Tag_Scene { TAG_SCENE_LOGIN, TAG_SCENE_DUACHO, TAG_SCENE_HOME, TAG_SCENE_POKEMON, TAG_SCENE_ANGRYBIRD, TAG_SCENE_TAIXIU }

        public enum SceneName { LOGIN_SCENE, DOG_RACING_SCENE, HOME_SCENE, POKEMON_SCENE, ANGRYBIRD_SCENE, TAIXIU_SCENE }

        public enum Tag_Prefab { TAG_PREFAB_HOME, TAG_PREFAB_MINIGAME, TAG_PREFAB_ANGRYBIRD }

        public enum Tag_UI { TAG_UI_HOME }

        public enum AtlasName { EXCHANGE_ATLAS, LUCKY_WHEEL_ATLAS }
    }
}
