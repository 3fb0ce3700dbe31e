/*
 * A read-only agency list. Each call destroys the holder's current rows and spawns one numbered
 * row per distributor from the pool entry at index 7, with no transfer handler attached.
 */
using Co;
using GameProtocol.ACC;
using UnityEngine;

namespace BrareVo.Home.ChargingBox
{
	public class AgencyViewScript : MonoBehaviour
	{
		public Transform holder;

		public void ShowListAgency(Distributor[] distributors)
		{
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
				GameObject row = ObjectPool.Spawn(ObjectPool.instance.startupPools[7].prefab, holder, Vector3.zero, Quaternion.identity);
				row.transform.localScale = Vector3.one;
				row.transform.localPosition = Vector3.zero;
				AgencyItemScript agencyItem = row.GetComponent<AgencyItemScript>();
				// Numbering starts at 1, so the first distributor is shown as 1.
				agencyItem.UpdateInfor(i + 1, distributor.Id, distributor.Name, distributor.PhoneNumber, distributor.Address, distributor.FbUrl, distributor.Level);
			}
		}
	}
}
