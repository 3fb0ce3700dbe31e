/*
 * A slide-in panel listing recent dice results. OpenHistory moves the Background child into view
 * and, once the slide ends, asks HistoryResultController for the history. Each result the
 * controller sends back arrives through ShowResult and becomes a pooled row under Grid. Closing
 * slides the panel out, hides it and returns every row to the pool.
 */
using CoreBase;
using UnityEngine;
using CoUp.View;
using Interface;
using DG.Tweening;
using GameProtocol.BSF;

namespace View.GamePlay.TaiXiu
{
    public class HistoryResultView : PopupScript
    {
        Transform tranMove;
        Transform gridParent;
        UIButton btnClose;

        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            InitData();
            RegisterUpdateEvent(ShowResult);
        }

        private void InitData()
        {
            tranMove = transform.Find("Background");
            gridParent = tranMove.Find("Grid");
            btnClose = tranMove.Find("btnClose").GetComponent<UIButton>();
            btnClose.onClick.AddListener(BtnClickClose);
        }

        #region Override Method
        protected override Interface.IController CreateController()
        {
            return new Controller.GamePlay.TaiXiu.HistoryResultController(this);
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
        }

        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();
        }
        #endregion

        public void BtnClickClose()
        {
            tranMove.DOLocalMoveX(650, 0.35f).OnComplete(() =>
            {
                gameObject.SetActive(false);
                // Recycles everything spawned from startupPools[9], the same prefab that
                // ShowResult spawns rows from.
                Co.ObjectPool.RecycleAll(Co.ObjectPool.instance.startupPools[9].prefab);
            });
        }

        public void OpenHistory()
        {
            // Re-runs the lookups if gridParent is unset, such as when Awake has not yet run on an
            // inactive object.
            if (gridParent == null)
            {
                InitData();
            }
            // The request waits until the slide finishes, so rows appear only once the panel is in
            // place.
            tranMove.DOLocalMoveX(465, 0.35f).OnComplete(() =>
            {
                Controller.OnHandleUIEvent("RequestHistory");
            });
        }

        private void ShowResult(params object[] param)
        {
            // param[0] must be a BSFHistory; its Dices array fills the new row.
            BSFHistory history = (BSFHistory)param[0];

            GameObject row = Co.ObjectPool.Spawn(Co.ObjectPool.instance.startupPools[9].prefab, gridParent, Vector3.zero, Quaternion.identity);
            row.GetComponent<ItemHistoryResult>().InitData(history.Dices);
        }
    }
}
