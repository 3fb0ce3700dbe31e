/*
 * Serves sprites for dice, chip denominations and notices from arrays filled in the Unity
 * inspector.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace View.GamePlay.TaiXiu
{
    public class AtlasTaiXiu : MonoBehaviour
    {
        [SerializeField]
        Sprite[] sprDices;
        [SerializeField]
        Sprite[] sprChips;
        [SerializeField]
        Sprite[] sprNoty;

        private Dictionary<long, int> dictionaryChip;

        private void Awake()
        {
            // Maps each chip denomination to its index in sprChips; 50,000,000 and 1,000,000,000
            // both resolve to index 12, so they share a sprite.
            dictionaryChip = new Dictionary<long, int>()
            {
                {100L, 0},
                {500L, 1},
                {1000L,2},
                {2000L,3},
                {5000L,4},
                {10000L,5},
                {50000L,6},
                {100000L,7},
                {500000L,8},
                {1000000L,9},
                {5000000L,10},
                {10000000L,11},
                {50000000L,12},
                {1000000000L,12}
            };
        }

        public void GetSpriteDices(Image img, byte dice)
        {
            // The die value is used directly as the array index, with no offset.
            img.sprite = sprDices[dice];
        }

        public Sprite GetSprChip(long chip)
        {
            if (dictionaryChip.ContainsKey(chip))
            {
                return sprChips[dictionaryChip[chip]];
            }
            // Any amount not listed exactly, e.g. 200, yields null.
            return null;
        }

        public Sprite GetSprNoty(int index)
        {
            return sprNoty[index];
        }
    }

}
