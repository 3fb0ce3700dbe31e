/*
 * Runs the game's history popup. OpenHistory scales the popup in, and once the 0.3-second tween
 * ends it asks the controller for "RequestHistory"; each record handed to ShowHistory becomes one
 * pooled list item. The detail button sends "GetDetail" and opens the detail panel, which
 * ShowDetail fills with the user's bets. Both display paths share mapSlotID to turn slot ids into
 * labels. Closing recycles every pooled item of the same prefab, then scales the popup out and
 * deactivates it.
 */
using CoreBase;
using DG.Tweening;
using Co;
using CoUp.View;
using GameProtocol.BSF;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace View.GamePlay.TaiXiu
{
    public class TaiXiuHistoryViewScript : PopupScript
    {
        private Transform tranPopup;
        private Transform tranParentItem;
        private Transform tranDetail;

        private ScrollRect scrollRect;

        private UIButton btnClose;
        private UIButton btnDetail;

        //dictionary chuyển đổi từ slotId -> name tiếng Việt
        private Dictionary<byte, string> mapSlotID;
        
        /// <summary>
        /// The slot-name map is built before the two handlers are registered, so ShowHistory and
        /// ShowDetail never pass a null map on.
        /// </summary>
        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            InitData();

            // Keys run from 0 to 40 with no gaps; an id outside that range has no entry here.
            mapSlotID = new Dictionary<byte, string>()
            {
                {0, "Đơn 1" },
                {1, "Đơn 2" },
                {2, "Đơn 3" },
                {3, "Đơn 4" },
                {4, "Đơn 5" },
                {5, "Đơn 6" },
                {6, "Tổng 4" },
                {7, "Tổng 5" },
                {8, "Tổng 6" },
                {9, "Tổng 7" },
                {10, "Tổng 8" },
                {11, "Tổng 9" },
                {12, "Tổng 10" },
                {13, "Tổng 11" },
                {14, "Tổng 12" },
                {15, "Tổng 13" },
                {16, "Tổng 14" },
                {17, "Tổng 15" },
                {18, "Tổng 16" },
                {19, "Tổng 17" },
                {20, "Xỉu" },
                {21, "Tam 1:24" },
                {22, "Tài" },
                {23, "Tam 1 - 1:150" },
                {24, "Tam 2 - 1:150" },
                {25, "Tam 3 - 1:150" },
                {26, "Tam 4 - 1:150" },
                {27, "Tam 5 - 1:150" },
                {28, "Tam 6 - 1:150" },
                {29, "Bộ Đôi 1 - 1:2" },
                {30, "Bộ Đôi 2 - 1:2" },
                {31, "Bộ Đôi 3 - 1:2" },
                {32, "Bộ Đôi 4 - 1:2" },
                {33, "Bộ Đôi 5 - 1:2" },
                {34, "Bộ Đôi 6 - 1:2" },
                {35, "Bộ Ba 1 - 1:3" },
                {36, "Bộ Ba 2 - 1:3" },
                {37, "Bộ Ba 3 - 1:3" },
                {38, "Bộ Ba 4 - 1:3" },
                {39, "Bộ Ba 5 - 1:3" },
                {40, "Bộ Ba 6 - 1:3" }
            };

            RegisterUpdateEvent(ShowHistory);
            RegisterUpdateEvent(ShowDetail);
        }

        /// <summary>
        /// Every child is found by path under Popup. If a child is renamed, Find returns null and
        /// the GetComponent call that follows throws.
        /// </summary>
        private void InitData()
        {
            tranPopup = this.transform.Find("Popup");

            scrollRect = tranPopup.Find("background/ScrollView").GetComponent<ScrollRect>();

            tranParentItem = tranPopup.Find("background/ScrollView/Viewport/Content");
            btnClose = tranPopup.Find("background/btnClose").GetComponent<UIButton>();
            btnDetail = tranPopup.Find("background/btnDetail").GetComponent<UIButton>();
            tranDetail = tranPopup.Find("PopupDetail");
            btnClose.onClick.AddListener(BtnCloseClick);
            btnDetail.onClick.AddListener(ClickDetail);
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
        }
        protected override Interface.IController CreateController()
        {
            return new Controller.GamePlay.TaiXiu.TaiXiuHistoryController(this);
        }
        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();
        }
        private void BtnCloseClick()
        {
            // Recycling all spawned history items first means the next open starts from an empty
            // list instead of appending to the old rows.
            ObjectPool.RecycleAll(ObjectPool.instance.startupPools[2].prefab);
            // The object is deactivated only when the 0.3-second shrink finishes, so it stays
            // active while the animation plays.
            tranPopup.DOScale(Vector3.zero, 0.3f).OnComplete(() =>
            {
                this.gameObject.SetActive(false);
            });
        }

        public void OpenHistory()
        {
            // btnClose is still null only when InitData has not run yet, so this resolves the
            // references without adding the button listeners a second time.
            if (this.btnClose==null)
            {
                InitData();
            }
            // The history request is sent only after the 0.3-second scale-in completes, not at the
            // moment OpenHistory is called.
            tranPopup.DOScale(Vector3.one, 0.3f).OnComplete(() =>
            {
                this.Controller.OnHandleUIEvent("RequestHistory", new object[0]);
            });
        }

        private void ShowHistory(object[] param)
        {
            // param[0] must be a BSFHistory, or the cast throws InvalidCastException. Each call
            // appends exactly one item, so a list of N records takes N calls.
            BSFHistory history = (BSFHistory)param[0];
            GameObject itemHistory = ObjectPool.Spawn(ObjectPool.instance.startupPools[2].prefab, tranParentItem, Vector3.zero, Quaternion.identity);
            itemHistory.GetComponent<ItemTaiXiuHistory>().InitData(history.GameSession, history.WinSlots, history.Dices, mapSlotID);

            //scroll list to top
            scrollRect.normalizedPosition = Vector2.up; 
        }

        private void ShowDetail(object[] param)
        {
            // param[0] must be a BSFHistoryByUser array. It is passed to the detail view together
            // with mapSlotID so each bet's slot can be labelled.
            BSFHistoryByUser[] detailHistory = (BSFHistoryByUser[])param[0];
            tranDetail.GetComponent<TaiXiuHistoryMyBetView>().ShowDetail(detailHistory, mapSlotID);
        }

        private void ClickDetail()
        {
            Debug.Log("ViewDetail: ");
            // The panel is activated here whether or not detail data has arrived; its contents
            // come only from ShowDetail.
            this.Controller.OnHandleUIEvent("GetDetail", new object[0]);
            tranDetail.gameObject.SetActive(true);
        }
    }
}
