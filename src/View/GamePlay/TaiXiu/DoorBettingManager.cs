/*
 * Owns the betting doors: it numbers each one and routes its clicks to
 * TaiXiuViewScript.RequestBetting with that number.
 */
using UnityEngine;

namespace View.GamePlay.TaiXiu
{
    public class DoorBettingManager : MonoBehaviour
    {
        [SerializeField]
        DoorBettingView[] DoorBettings;

        private void Awake()
        {
            // Numbers the first 29 doors by their array index, so the array must hold at least 29
            // entries.
            for (int i = 0; i < 29; i++)
            {
                DoorBettings[i].POS = i;
                DoorBettings[i].dlgClickDoor = DoorBettingClick;
            }
        }

        public DoorBettingView GetDoorBetByPos(int pos)
        {
            // Out-of-range positions return null rather than throwing.
            if (pos < 0 || pos >= DoorBettings.Length) return null;
            return DoorBettings[pos];
        }

        public void HideEffectDoor()
        {
            for (int i = 0; i < DoorBettings.Length; i++)
            {
                DoorBettings[i].ShowEffect(false);
            }
        }

        public void ResetDoorBet()
        {
            for (int i = 0; i < DoorBettings.Length; i++)
            {
                DoorBettings[i].ResetDataBet();
            }
        }

        public void DoorBettingClick(int index)
        {
            // Clicks made while no TaiXiuViewScript instance exists are dropped.
            if (TaiXiuViewScript.Instance != null)
            {
                TaiXiuViewScript.Instance.RequestBetting(index);
            }
        }
    }
}
