/*
 * Holds a fixed set of seat views assigned in the inspector, and lets callers find a seat by index
 * or by username, or hide every seat at once.
 */
using System.Linq;
using UnityEngine;

namespace View.GamePlay.TaiXiu
{
    public class TaiXiuPlayerManager : MonoBehaviour
    {
        [SerializeField] private TaiXiuPlayerView[] Players;

        public TaiXiuPlayerView GetPlayerByPos(int pos)
        {
            // Negative or too-large positions return null instead of throwing.
            if (pos < 0 || pos >= Players.Length)
            {
                return null;
            }
            return Players[pos];
        }

        public TaiXiuPlayerView GetPlayerByName(string username)
        {
            // string.Equals makes the match case-sensitive. Null slots are skipped, and the first
            // matching seat wins.
            var query = from p in Players
                        where p != null && p.USERNAME != null && p.USERNAME.Equals(username)
                        select p;

            return query.FirstOrDefault();
        }

        public void ClearAllPlayerInfo()
        {
            for (int i = 0; i < Players.Length; i++)
            {
                if (Players[i] != null)
                {
                    Players[i].HidePlayer();
                }
            }
        }
    }
}
