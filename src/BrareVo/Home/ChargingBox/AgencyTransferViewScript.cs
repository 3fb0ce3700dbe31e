/*
 * A form for giving cash to an agency, with two tabs that switch between a suggested-agency list
 * and a notice panel. ShowListAgency rebuilds the list from server distributors. Clicking a row
 * stores its id in cacheTransferAgencyId and fills the receiver field. Submitting validates the
 * fields and sends the cached id, amount, note and OTP through ChargingBoxViewScript, which also
 * handles the OTP request and closing. The tab sprites come from that same instance, so it must
 * exist before a tab is opened.
 */
using Co;
using CoUp.View;
using GameProtocol.ACC;
using UnityEngine;
using UnityEngine.UI;
using View.DialogEx;

namespace BrareVo.Home.ChargingBox
{
	public class AgencyTransferViewScript : MonoBehaviour
	{
		public Image iconVerify;

		public InputField inputReceiver;

		public InputField inputMoney;

		public InputField inputNote;

		public InputField inputOTP;

		public UIButton btnGetOTP;

		public UIButton btnSubmit;

		public UIButton btnCancel;

		public GameObject goSuggestAgency;

		public GameObject goNotice;

		public Button btnSuggestAgency;

		public Button btnNotice;

		public Transform holder;

		/// <summary>
		/// -1 means no agency has been picked; any non-negative value is taken as a chosen agency
		/// id.
		/// </summary>
		public long cacheTransferAgencyId = -1L;

		private void Start()
		{
			if (btnGetOTP)
			{
				btnGetOTP.onClick.AddListener(BtnGetOTPClicked);
			}
			if (btnSubmit)
			{
				btnSubmit.onClick.AddListener(BtnSubmitClicked);
			}
			if (btnCancel)
			{
				btnCancel.onClick.AddListener(BtnCancelClicked);
			}
			if (btnSuggestAgency)
			{
				btnSuggestAgency.onClick.AddListener(BtnSuggestAgencyClicked);
			}
			if (btnNotice)
			{
				btnNotice.onClick.AddListener(BtnNoticeClicked);
			}
		}

		private void BtnGetOTPClicked()
		{
			if (ChargingBoxViewScript.Instance)
			{
				ChargingBoxViewScript.Instance.RequestGetOtpClicked();
			}
		}

		private void BtnSubmitClicked()
		{
			// Inputs are trimmed first, so a field holding only spaces counts as empty.
			string receiver = inputReceiver.text.Trim();
			string money = inputMoney.text.Trim();
			string note = inputNote.text.Trim();
			string otpText = inputOTP.text.Trim();
			string message = string.Empty;
			// Checks run in order, and only the first failing one sets message, which is shown
			// once at the end.
			if (string.IsNullOrEmpty(receiver))
			{
				message = "ID người nhận không được bỏ trống";
			}
			else if (string.IsNullOrEmpty(money))
			{
				message = "Số tiền không được bỏ trống";
			}
			else if (string.IsNullOrEmpty(otpText))
			{
				message = "Mã xác thực không được bỏ trống";
			}
			// Text that is not a number, or is out of range, is refused with a dialog.
			else if (!long.TryParse(money, out long amount) || !int.TryParse(otpText, out int otp))
			{
				message = "Số tiền hoặc mã xác thực không hợp lệ";
			}
			else
			{
				// The request sends this cached id, never the receiver text typed in the field, so
				// a receiver typed without picking an agency is refused.
				if (cacheTransferAgencyId < 0)
				{
					Debug.LogError("Unknow receiver id.");
					DialogExViewScript.Instance.ShowDialog("Vui lòng chọn đại lý trong danh sách");
					return;
				}
				// Parsing accepts zero and negatives such as "-5", so the sign is checked here.
				if (amount <= 0)
				{
					DialogExViewScript.Instance.ShowDialog("Số tiền phải lớn hơn 0.");
				}
				else
				{
					if (ChargingBoxViewScript.Instance)
					{
						ChargingBoxViewScript.Instance.RequestGiveCash(cacheTransferAgencyId, amount, note, otp);
					}
					// The receiver field and cached id are kept after a send, so the same agency
					// can be paid again with a new amount and OTP.
					inputMoney.text = string.Empty;
					inputNote.text = string.Empty;
					inputOTP.text = string.Empty;
				}
			}
			if (!string.IsNullOrEmpty(message))
			{
				DialogExViewScript.Instance.ShowDialog(message);
			}
		}

		private void BtnCancelClicked()
		{
			if (ChargingBoxViewScript.Instance)
			{
				ChargingBoxViewScript.Instance.BtnCloseClicked();
			}
			// The fields are cleared after the close request, whether or not the charging box
			// exists.
			inputReceiver.text = string.Empty;
			inputMoney.text = string.Empty;
			inputNote.text = string.Empty;
			inputOTP.text = string.Empty;
		}

		private void BtnSuggestAgencyClicked()
		{
			goSuggestAgency.SetActive(true);
			goNotice.SetActive(false);
			btnSuggestAgency.GetComponent<Image>().sprite = ChargingBoxViewScript.Instance.sprTabActive;
			btnNotice.GetComponent<Image>().sprite = ChargingBoxViewScript.Instance.sprTabInactive;
		}

		private void BtnNoticeClicked()
		{
			goSuggestAgency.SetActive(false);
			goNotice.SetActive(true);
			btnSuggestAgency.GetComponent<Image>().sprite = ChargingBoxViewScript.Instance.sprTabInactive;
			btnNotice.GetComponent<Image>().sprite = ChargingBoxViewScript.Instance.sprTabActive;
		}

		public void OnSuggestAgencyItemClicked(long id, byte level, string receiver)
		{
			cacheTransferAgencyId = id;
			inputReceiver.text = receiver;
			// Level 0 hides the badge; level 2, for example, shows it with a label ending in C2.
			iconVerify.gameObject.SetActive(level > 0);
			iconVerify.transform.Find("label").GetComponent<Text>().text = $"Đại lý C{level}";
		}

		public void OpenTab()
		{
			BtnSuggestAgencyClicked();
		}

		public void ShowListAgency(Distributor[] distributors)
		{
			// Old rows are destroyed, not returned to the pool, before new rows are spawned from
			// the pool entry at index 6.
			if (holder.childCount > 0)
			{
				foreach (Transform item in holder)
				{
					Object.Destroy(item.gameObject);
				}
			}
			for (int i = 0; i < distributors.Length; i++)
			{
				Distributor distributor = distributors[i];
				GameObject row = ObjectPool.Spawn(ObjectPool.instance.startupPools[6].prefab, holder, Vector3.zero, Quaternion.identity);
				row.transform.localScale = Vector3.one;
				row.transform.localPosition = Vector3.zero;
				AgencyItemScript agencyItem = row.GetComponent<AgencyItemScript>();
				agencyItem.UpdateInfor(i + 1, distributor.Id, distributor.Name, distributor.PhoneNumber, distributor.Address, distributor.FbUrl, distributor.Level);
				// distributor is declared inside the loop, so each row's handler captures its own
				// distributor's name.
				agencyItem.ItemClickHandler = (id, level) => OnSuggestAgencyItemClicked(id, level, distributor.Name);
			}
		}
	}
}
