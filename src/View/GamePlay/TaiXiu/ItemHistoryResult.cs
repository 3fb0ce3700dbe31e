/*
 * One history row that shows a result's dice, drawing each sprite through TaiXiuViewScript.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View.GamePlay.TaiXiu
{
    public class ItemHistoryResult : MonoBehaviour
    {
        [SerializeField]
        Image[] sprDices;

        private void Awake()
        {

        }

        public void InitData(byte[] dices)
        {
            // sprDices needs at least as many images as there are dice.
            for (int i = 0; i < dices.Length; i++)
            {
                TaiXiuViewScript.Instance.GetAtlasDice(sprDices[i], dices[i]);
            }
        }
    }

}
