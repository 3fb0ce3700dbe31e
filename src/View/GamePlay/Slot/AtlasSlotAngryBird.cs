using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace View.GamePlay.Slot
{
    /// <summary>
    /// Sprites of the slot screen: the button states and the reel symbols.
    /// </summary>
    public class AtlasSlotAngryBird : MonoBehaviour
    {
        public Sprite sprTrialPlay, sprStopTrial, sprAuto, sprStopAuto, sprSpeedUp, sprStopSpeed, sprEnableMusic,
            sprDisableMusic, sprEnableSound, sprDisableSound;

        /// <summary>
        /// Symbols 1 to 6 of the 3x3 reels, at index symbol - 1.
        /// </summary>
        [SerializeField] private Sprite[] sprItems;

        /// <summary>
        /// The 2x3 reels show a blank or a multiplier x3, x5 or x10, in that order.
        /// </summary>
        [SerializeField] private Sprite[] sprItems2x3;

        private Dictionary<int, int> dictionary2x3 = new Dictionary<int, int>()
        {
            {0, 0},
            {3, 1},
            {5, 2},
            {10, 3}
        };

        public void GetSprite(int index, Image img)
        {
            img.sprite = sprItems[index - 1];
        }

        public void GetSprite2X3(int index, Image img)
        {
            img.sprite = sprItems2x3[dictionary2x3[index]];
        }
    }
}
