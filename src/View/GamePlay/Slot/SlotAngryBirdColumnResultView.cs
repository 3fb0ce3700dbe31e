using UnityEngine;
using UnityEngine.UI;

namespace View.GamePlay.Slot
{
    /// <summary>
    /// The three symbols of one reel, top to bottom, shown when the reel stops. The reels of the
    /// 2x3 set (their objects are named with "2x3" in the scene) show the multipliers instead of
    /// the birds.
    /// </summary>
    public class SlotAngryBirdColumnResultView : MonoBehaviour
    {
        [SerializeField] private Tile[] items;

        private Animator _animator;
        private bool is2x3;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
            is2x3 = name.Contains("2x3");
        }

        public void HideResult()
        {
            for (int i = 0; i < items.Length; i++)
            {
                items[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Sets the symbols while the reel is hidden; ShowAnimationResult reveals them.
        /// </summary>
        public void ShowResultColumn(byte top, byte middle, byte bottom)
        {
            byte[] values = { top, middle, bottom };
            for (int i = 0; i < items.Length; i++)
            {
                Image img = items[i].GetComponent<Image>();
                if (is2x3)
                    SlotAngryBirdViewScript.Instance.GetSprite2x3(img, values[i]);
                else
                    SlotAngryBirdViewScript.Instance.GetSprite(img, values[i]);
            }
        }

        public void ShowAnimationResult()
        {
            for (int i = 0; i < items.Length; i++)
            {
                items[i].gameObject.SetActive(true);
            }
            _animator.Play("AnimShowResult", 0, 0);
        }

        /// <summary>
        /// Row 0 is the top symbol.
        /// </summary>
        public void ShowAnimItemWin(int row)
        {
            items[row].ShowAnimWin();
        }

        public void StopAnimItemWin()
        {
            for (int i = 0; i < items.Length; i++)
            {
                items[i].ShowAnimIDLE();
            }
        }
    }
}
