/*
 * One row of the agency list. UpdateInfor fills the text fields and caches the id, level and
 * fanpage link, which the two buttons use later. The transfer button passes the cached id and
 * level to the handler the list assigned.
 */
using CoUp.View;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.Home.ChargingBox
{
	public class AgencyItemScript : MonoBehaviour
	{
		public delegate void ItemClick(long id, byte level);

		public Text txtSTT;

		public Text txtName;

		public Text txtPhone;

		public Text txtAddress;

		public UIButton btnFanpage;

		public UIButton btnTransfer;

		public ItemClick ItemClickHandler;

		private long cacheId;

		private byte cacheLevel;

		private string fanpageUrl = string.Empty;

		/// <summary>
		/// Each button and text field is optional; unassigned ones are skipped.
		/// </summary>
		private void Start()
		{
			if (btnFanpage)
			{
				btnFanpage.onClick.AddListener(BtnFanpageClicked);
			}
			if (btnTransfer)
			{
				btnTransfer.onClick.AddListener(BtnTransferClicked);
			}
		}

		public void UpdateInfor(int index, long id, string name, string phone, string address, string fanpage, byte level)
		{
			cacheId = id;
			fanpageUrl = fanpage;
			cacheLevel = level;
			if (txtSTT)
			{
				txtSTT.text = index.ToString();
			}
			if (txtName)
			{
				txtName.text = name;
			}
			if (txtPhone)
			{
				txtPhone.text = phone;
			}
			if (txtAddress)
			{
				txtAddress.text = address;
			}
		}

		private void BtnFanpageClicked()
		{
			Application.OpenURL(fanpageUrl);
		}

		private void BtnTransferClicked()
		{
			// A row with no handler assigned does nothing on transfer.
			if (ItemClickHandler != null)
			{
				ItemClickHandler(cacheId, cacheLevel);
			}
		}
	}
}
