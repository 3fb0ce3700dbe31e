/*
 * A lucky-wheel popup. Showing it plays an opening animation and then requests the slot data. The
 * spin button locks both buttons and requests a result, and OnSpin starts a coroutine that spins
 * freely before easing onto the slot the server chose, then shows a result dialog.
 * SpinWheelController reports back through the named update events registered in Start. isSpin
 * blocks repeat spins and closing while the wheel turns, and the totalSpin value from the server
 * controls the spin button and the counter text. Closing the popup sets the alert image on
 * SpinWheelInitializer and destroys this object.
 */
using CoreBase;
using CoUp.View;
using DG.Tweening;
using Interface;
using BrareVo.Home.Controller;
using GameProtocol.SPN;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilites;
using AssetBundles;
using UnityEngine.Events;
using Base.Utils;
using View.DialogEx;
using BrareVo.Home.View;

namespace BrareVo.Home.Wheel
{
    public class SpinWheel : PopupScript
    {
        public UIButton btnSpin, btnCloseWheel;
        public Transform wheel, bgHide;
        public GameObject container;
        public List<GameObject> lstSlotItems;
        public Text spinCountTxt;

        private bool stoped;
        /// <summary>
        /// isSpin is true from the spin click until the wheel stops or a SpinError update arrives.
        /// </summary>
        private bool isSpin = false;
        /// <summary>
        /// The cash balance comes from the spin reply, but it is written to the user info only in
        /// CalculateResult, after the wheel has stopped.
        /// </summary>
        private long cashResponse = 0;
        private int totalSpin = 0;
        public enum EType
        {
            CASH,
            ITEM,
            FREE_SPIN
        }

        /// <summary>
        /// timeStop is the length in seconds of the free-spinning phase.
        /// </summary>
        float timeStop = 2f;
        private float TIME_SHOW_UP = 0.2f;

        protected override IController CreateController()
        {
            return new SpinWheelController(this);
        }

        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            btnSpin.onClick.AddListener(OnClickSpinBtn);
            btnCloseWheel.onClick.AddListener(OnClickCloseWheel);
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            // Each of these method names must match a string that SpinWheelController passes to
            // OnUpdateView.
            RegisterUpdateEvent(ShowErrorDialog);
            RegisterUpdateEvent(SpinError);
            RegisterUpdateEvent(OnDisplaySpinData);
            RegisterUpdateEvent(OnSpin);
        }

        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();
            EventManager.Instance.UnSubscribeTopic(EventManager.CLOSE_FEATURE_POPUP, OnClickCloseWheel);
        }

        private void OnClickCloseWheel()
        {
            // Closing is ignored while the wheel spins. The alert image is left on only when spins
            // remain.
            if (!isSpin)
            {
                if (totalSpin <= 0)
                {
                    SpinWheelInitializer.Instance.EnableAlertImg(false);
                }
                else
                {
                    SpinWheelInitializer.Instance.EnableAlertImg(true);
                }
                ShowPopup(false);
            }
        }

        private void OnClickSpinBtn()
        {
            if (!isSpin)
            {
                // The flag is set before the request, so a second click sends nothing until the
                // spin ends or fails.
                isSpin = true;
                DisableButton();
                RequestGetSpinResult();
            }
        }

        System.Collections.IEnumerator IEnumSpin(SpinItem spinItem)
        {
            // The first phase turns the wheel clockwise at 1000°/s. The loop ends when the next
            // frame would use up the remaining timeStop.
            float speed = 1000f;
            float timeLeft = timeStop;
            while (timeLeft - Time.deltaTime > 0)
            {
                timeLeft -= Time.deltaTime;
                wheel.Rotate(0, 0, -speed * Time.deltaTime);
                yield return new WaitForFixedUpdate();
            }

            // Each slot spans 30°, so there are 12 slots. Index 2 gives 3·30 - 360 = -270, then
            // -990 after the extra two turns. offset lies in [-13, 10]° and varies where the
            // wheel stops within the slot.
            float target = spinItem.Index;
            float target_angle = (target + 1) * 30 - 360f;
            float offset = -5f + Random.Range(-8f, 15f);
            target_angle -= 720f;

            // The second phase starts from eulerAngles.z, which lies in [0, 360), and moves toward
            // the negative stop angle. For index 2 with offset -5 the stop is -995°, which is 85°
            // once reduced by 360. Speed approaches min(500, remaining distance), so the wheel
            // slows near the end. The loop ends within 1° of the stop.
            float current_angle = wheel.eulerAngles.z;
            while (Mathf.Abs(current_angle) + 1f < Mathf.Abs(target_angle + offset))
            {
                speed = Mathf.MoveTowards(
                    speed,
                    Mathf.Min(500f, Mathf.Abs(current_angle - offset - target_angle)),
                    Time.deltaTime * 2 * (Mathf.Abs(speed) + 0.5f)
                    );
                current_angle = Mathf.MoveTowards(
                    current_angle,
                    target_angle + offset,
                    speed * Time.deltaTime
                    );
                // The absolute angle is written each frame, so this replaces any rotation left
                // over from the first phase.
                wheel.transform.eulerAngles = Vector3.forward * current_angle;

                yield return 0;
            }

            yield return new WaitForFixedUpdate();

            // The buttons are re-enabled before the result dialog opens; spin only while spins
            // remain.
            isSpin = false;
            EnableButton();
            // This overrides the true that EnableButton just set.
            btnSpin.interactable = totalSpin > 0;
            CalculateResult(spinItem);
            yield return null;
        }

        private void CalculateResult(SpinItem spinItem)
        {
            // Amount is formatted once. FREE_SPIN and any unknown type show no dialog.
            string result = MoneyHelper.FormatAbsoluteWithoutUnit(spinItem.Amount);
            switch (spinItem.Type)
            {
                case (int)EType.CASH:
                    {
                        // The cash balance from the server is applied only now. HomeScript
                        // refreshes its money display only if it exists.
                        AppConfig.ClientConfig.UserInfo.CASH = this.cashResponse;
                        if (BrareVo.Home.View.HomeScript.Instance)
                        {
                            HomeScript.Instance.UpdateUserMoney(-1);
                        }
                        // The dialog shows the formatted amount. Its title and button arguments
                        // are the same keys used by the other dialogs.
                        DialogExViewScript.Instance.ShowDialog("Chúc mừng bạn đã nhận được " + result + " Kon", null,
                            "popup_tittle_thongbao", "popup_ok_dongy", true, DialogExViewScript.depth.nomarl, -1);
                    }
                    break;
                case (int)EType.ITEM:
                    {
                        DialogExViewScript.Instance.ShowDialog("Chúc mừng bạn đã nhận được thẻ cào " + result + ".Vui lòng kiểm tra lại hòm thư.", null,
                            "popup_tittle_thongbao", "popup_ok_dongy", true, DialogExViewScript.depth.nomarl, -1);
                    }
                    break;
                case (int)EType.FREE_SPIN:
                    {

                    }
                    break;
                default:
                    break;
            }
        }

        void EnableButton()
        {
            btnSpin.interactable = true;
            btnCloseWheel.interactable = true;
        }

        void DisableButton()
        {
            btnSpin.interactable = false;
            btnCloseWheel.interactable = false;
        }
        #region PopupFunction
        public void ShowPopup(bool isShow)
        {
            if (isShow)
            {
                // Random.Range with integers excludes its upper bound, so the start angle is one
                // of 0°, 30° and so on up to 300°.
                this.wheel.transform.localRotation = Quaternion.Euler(0, 0, 30 * Random.Range(0, 11));
                container.transform.localScale = new Vector3(1.5f, 1.5f, 0f);
                container.GetComponent<CanvasGroup>().alpha = 0f;
                container.GetComponent<CanvasGroup>().DOFade(1f, TIME_SHOW_UP);
                container.transform.DOScale(Vector3.one, TIME_SHOW_UP).OnComplete(() =>
                {
                    bgHide.gameObject.SetActive(true);
                    // The slot data is requested only after the opening animation completes.
                    RequestGetSpinData();
                });
            }
            else
            {
                container.GetComponent<CanvasGroup>().DOFade(0f, TIME_SHOW_UP);
                container.transform.DOScale(new Vector3(1.5f, 1.5f, 1f), TIME_SHOW_UP).OnComplete(() =>
                {
                    container.transform.localScale = Vector3.zero;
                    bgHide.gameObject.SetActive(false);
                    // Hiding destroys the whole popup, so each showing needs a fresh instance.
                    GameObject.Destroy(this.gameObject);
                });
            }
        }
        #endregion

        #region HandleUI
        private void RequestGetSpinData()
        {
            this.Controller.OnHandleUIEvent("Request_SPN0");
        }

        private void RequestGetSpinResult()
        {
            this.Controller.OnHandleUIEvent("Request_SPN1");
        }
        #endregion

        #region UpdateUI

        private void ShowErrorDialog(params object[] param)
        {
            // An empty or null message shows no dialog.
            string error = (string)param[0];
            if (!string.IsNullOrEmpty(error))
            {
                DialogExViewScript.Instance.ShowDialog(error, null, "popup_tittle_thongbao", "popup_ok_dongy");
            }
        }

        private void OnDisplaySpinData(params object[] param)
        {
            if (param != null)
            {
                SpinItem[] lstSpinItem = (SpinItem[])param[0];
                // The casts expect a SpinItem array and then an int, which is the order
                // SpinWheelController sends them in.
                totalSpin = (int)param[1];
                spinCountTxt.text = totalSpin.ToString();

                if (totalSpin <= 0)
                {
                    btnSpin.interactable = false;
                }
                else
                {
                    btnSpin.interactable = true;
                }

                if (lstSpinItem != null && lstSpinItem.Length > 0)
                {
                    for (int i = 0; i < lstSpinItem.Length; i++)
                    {
                        // Item i fills slot i, so lstSlotItems needs at least as many entries as
                        // the server sends items.
                        Image img = lstSlotItems[i].GetComponentInChildren<Image>();

                        // The sprite loads asynchronously. img is declared inside the loop, so
                        // each callback updates its own slot and fades it to opaque white.
                        LoadAssetBundle.LoadSpriteToAtlas(TagAssetBundle.Tag_UI.TAG_UI_HOME, TagAssetBundle.AtlasName.LUCKY_WHEEL_ATLAS, lstSpinItem[i].Icon.ToLower(), (Sprite sprite) =>
                        {
                            img.sprite = sprite;
                            img.DOColor(new Color32(255, 255, 255, 255), 0.5f);
                            img.SetNativeSize();
                        });

                        Text txt = lstSlotItems[i].GetComponentInChildren<Text>();
                        switch (lstSpinItem[i].Type)
                        {
                            case (int)EType.CASH:
                                {

                                    txt.text = lstSpinItem[i].Amount.ToString("n0");
                                }
                                break;
                            case (int)EType.ITEM:
                                {
                                    if (lstSpinItem[i].Amount > 1)
                                    {
                                        // For example, an Amount of 50000 is shown as "50K".
                                        txt.text = string.Format("{0}K", lstSpinItem[i].Amount / 1000);
                                    }
                                    else
                                    {
                                        // When the amount is 1 or less, the icon is raised 15
                                        // units and the label is cleared.
                                        img.gameObject.transform.localPosition = new Vector3(0, 15, 0);
                                        txt.text = null;
                                    }
                                }
                                break;
                            case (int)EType.FREE_SPIN:
                                {
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        private void SpinError(params object[] param)
        {
            // Resetting the flag and the buttons lets the user retry after a failed spin request.
            isSpin = false;
            EnableButton();
        }

        private void OnSpin(params object[] param)
        {
            if (param != null)
            {
                SpinItem spinItem = (SpinItem)param[0];
                // The casts follow the controller's argument order: a SpinItem, a long for cash
                // and an int for the spin count.
                this.cashResponse = (long)param[1];
                this.totalSpin = (int)param[2];
                spinCountTxt.text = totalSpin.ToString();

                if (totalSpin <= 0)
                {
                    // The spin button is disabled at once when no spins remain. IEnumSpin sets its
                    // final state when the wheel stops.
                    btnSpin.interactable = false;
                }

                StartCoroutine(IEnumSpin(spinItem));
            }
        }

        #endregion

    }
}
