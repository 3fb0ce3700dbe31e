/*
 * Pairs the popup with Msg0PushController and registers OnGetMessageMsg0 in Awake, so pushed
 * messages are shown in the shared notice dialog.
 */
using CoreBase;
using Interface;
using BrareVo.Home.Controller;
using UnityEngine;
using UnityEngine.UI;
using View.DialogEx;

namespace BrareVo.Home.View
{
    public class Msg0PushScript : PopupScript
    {
        protected override IController CreateController()
        {
            return new Msg0PushController(this);
        }
        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            //update view
            RegisterUpdateEvent(OnGetMessageMsg0);
        }
        /// <summary>
        /// param[0] is the pushed Message text. A null or empty message produces no dialog.
        /// </summary>
        private void OnGetMessageMsg0(params object[] param)
        {
            string message = (string)param[0];
            if (!string.IsNullOrEmpty(message))
            {
                DialogExViewScript.Instance.ShowDialog(message, null, "popup_tittle_thongbao", "popup_ok_dongy");
            }
        }
        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();

        }
    }
}
