/*
 * One betting area on the table. It finds its labels and effect child in Awake, reports clicks
 * through dlgClickDoor with the position given by DoorBettingManager, and tracks the chips placed
 * on it in listChipInDoor. At the end of a round those chips are either gathered to the dealer and
 * returned to the pool, or flown to the seats of their owners. Both coroutines then clear the list
 * and the bet labels.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using DG.Tweening;
using System.Collections.Generic;
using Utilites;

namespace View.GamePlay.TaiXiu
{
    public class DoorBettingView : MonoBehaviour
    {
        #region delegate
        public delegate void ClickDoor(int index);
        /// <summary>
        /// Set by DoorBettingManager; ClickBetting does nothing while it is null.
        /// </summary>
        public ClickDoor dlgClickDoor;
        #endregion

        public List<ChipPlayerInfo> listChipInDoor;
        Text txtTotal;
        Text txtMybet;
        Vector2 size;
        Transform tranEffect;

        private int pos;
        private long mybet;

        public int POS
        {
            set { pos = value; }
        }

        private void Awake()
        {
            listChipInDoor = new List<ChipPlayerInfo>();
            size = GetComponent<RectTransform>().sizeDelta;
            txtMybet = transform.Find("txtmybet").GetComponent<Text>();
            txtTotal = transform.Find("txtTotal").GetComponent<Text>();
            tranEffect = transform.Find("Effect");
            GetComponent<UIButtonHover>().onClick.AddListener(ClickBetting);
        }

        public Vector2 GetPos()
        {
            // Picks a random spot for a chip, inset 20 units from the sides and 35 from top and
            // bottom; for a 200 by 150 area, x falls between -80 and 80 and y between -40 and 40.
            return new Vector2(UnityEngine.Random.Range((-size.x / 2) + 20, size.x / 2 - 20), UnityEngine.Random.Range((-size.y / 2) + 35, size.y / 2 - 35));
        }

        /// <summary>
        /// Sets the door total outright; zero or less blanks the label.
        /// </summary>
        public void UpdateTotalMoney(long money)
        {
            if (money <= 0)
            {
                txtTotal.text = string.Empty;
                return;
            }
            txtTotal.text = MoneyHelper.FormatRelativelyWithoutUnit(money);
        }

        public void UpdateMyBet(long money)
        {
            // Adds to the player's running bet, unlike the total, which is replaced; the sum is
            // kept until ResetDataBet.
            mybet += money;
            if (mybet <= 0)
            {
                txtMybet.text = string.Empty;
                return;
            }
            txtMybet.text = MoneyHelper.FormatRelativelyWithoutUnit(mybet);
        }

        public void ResetDataBet()
        {
            mybet = 0;
            txtTotal.text = string.Empty;
            txtMybet.text = string.Empty;
        }

        public IEnumerator GatherChipToDealer(Transform parent)
        {
            int count = listChipInDoor.Count;
            ResetDataBet();
            for (int i = 0; i < count; i++)
            {
                listChipInDoor[i].transform.SetParent(parent);
                // WaitForCompletion is not yielded, so all chips move at once, and the one-second
                // wait below outlasts their 0.5 second tweens before they go back to the pool.
                listChipInDoor[i].transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.Linear).WaitForCompletion();
            }
            yield return new WaitForSecondsRealtime(1);
            for (int i = 0; i < count; i++)
            {
                Co.ObjectPool.Recycle(listChipInDoor[i].gameObject);
            }
            yield return null;
            listChipInDoor.Clear();
        }

        public IEnumerator MoveChipToPlayerWin()
        {
            try
            {
                int count = listChipInDoor.Count;
                for (int i = 0; i < count; i++)
                {
                    if (listChipInDoor[i] == null)
                        continue;
                    // Looks up the seat by the chip's OWNER; chips whose owner has no seat are
                    // returned to the pool at once.
                    Transform seat = TaiXiuViewScript.Instance.GetPlayer(listChipInDoor[i].OWNER);
                    if (seat == null)
                    {
                        if (listChipInDoor[i] != null)
                            Co.ObjectPool.Recycle(listChipInDoor[i].gameObject);
                        continue;
                    }
                    if (listChipInDoor[i] != null)
                    {
                        // Moved chips are reparented to the seat and stay there after the list is
                        // cleared.
                        listChipInDoor[i].transform.SetParent(seat);
                        listChipInDoor[i].transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.Linear).WaitForCompletion();
                    }
                }
            }
            catch (Exception)
            {
            }
            // Reached even when an exception ends the loop early, because the catch swallows it;
            // the yields sit outside the try because C# forbids yield return inside a try that has
            // a catch.
            ResetDataBet();
            yield return new WaitForSecondsRealtime(1);
            listChipInDoor.Clear();
        }

        public void ShowEffect(bool isShow)
        {
            // Hiding the effect also wipes this door's bet labels and running bet.
            tranEffect.gameObject.SetActive(isShow);
            if (!isShow)
            {
                ResetDataBet();
            }
        }

        public void ClickBetting()
        {
            if (dlgClickDoor != null)
            {
                dlgClickDoor(pos);
            }
        }
    }

}
