/*
 * A history row that shows a session number, the doors that won and three dice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace View.GamePlay.TaiXiu
{
    public class ItemTaiXiuHistory : MonoBehaviour
    {
        [SerializeField]
        Text txtSession;
        [SerializeField]
        Text[] txtDoorWin;
        [SerializeField]
        Image[] imgResult;

        private void Awake()
        {

        }

        public void InitData(long session, byte[] doorwin, byte[] dices, Dictionary<byte, string> mapDoor)
        {
            txtSession.text = string.Format("#{0}", session);
            // All door labels are blanked first, so labels beyond this result's winners stay
            // empty.
            for (int i = 0; i < txtDoorWin.Length; i++)
            {
                txtDoorWin[i].text = string.Empty;
            }
            for (int i = 0; i < doorwin.Length; i++)
            {
                // Each winning door id is shown by its name from mapDoor; an id missing from the
                // map throws KeyNotFoundException.
                txtDoorWin[i].text = mapDoor[doorwin[i]];
            }
            for (int i = 0; i < 3; i++)
            {
                TaiXiuViewScript.Instance.GetAtlasDice(imgResult[i], dices[i]);
            }
        }
    }
}
