/*
 * A chip on the table that records which player placed it and shows the sprite for its amount.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View.GamePlay.TaiXiu
{
    public class ChipPlayerInfo : MonoBehaviour
    {
        string Owner;
        [SerializeField]
        Image imgChip;
        long money;

        public string OWNER
        {
            get { return Owner; }
            set { Owner = value; }
        }

        public void Init(long money)
        {
            // Without a live TaiXiuViewScript the call does nothing; SetNativeSize then sizes the
            // image to its sprite.
            if (TaiXiuViewScript.Instance)
            {
                this.money = money;
                imgChip.sprite = TaiXiuViewScript.Instance.GetAtlas(money);
                imgChip.SetNativeSize();
            }
        }
    }
}
