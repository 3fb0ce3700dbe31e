using UnityEngine.UI;

namespace CoUp.View
{
    /// <summary>
    /// The game's button: a Unity button used throughout the lobby and the games.
    /// </summary>
    public class UIButton : Button
    {
    }
}
