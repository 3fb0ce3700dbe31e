/*
 * Holds the chosen paylines, numbered from 1 to the count of btnLines, and shows each one's state
 * on its button sprite. The list is filled in Awake, so a reader asking before Start already gets
 * every line. A click or select-all edits the list, redraws the buttons, then notifies
 * PokemonScript. Show and hide only tween the scale; the object stays active.
 */
using System.Collections.Generic;
using CoreBase;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.Pokemon
{
    /// <summary>
    /// Payline picker. btnLines[i] toggles line i + 1; every line starts selected and the last
    /// one cannot be taken off. Each change raises PokemonScript's ChangedLines, so the line count
    /// and the total stake follow at once.
    /// </summary>
    public class PopupSelectLinesViewScript : ViewScript
    {
        [SerializeField] private Button btnClose;
        [SerializeField] private Button btnSelectAll;
        [SerializeField] private List<Button> btnLines;
        [SerializeField] private Sprite sprLineOn;
        [SerializeField] private Sprite sprLineOff;

        private float TIME_SHOW_UP = 0.35f;

        /// <summary>
        /// Holds 1-based line numbers in ascending order, with no duplicates.
        /// </summary>
        private readonly List<byte> linesSelected = new List<byte>();

        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            // Hidden until the first Show. The lines are ready before PokemonScript reads them
            // in its Start.
            transform.localScale = Vector3.zero;
            for (int i = 0; i < btnLines.Count; i++)
            {
                linesSelected.Add((byte)(i + 1));
            }
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            btnClose.onClick.AddListener(() => Show(false));
            btnSelectAll.onClick.AddListener(BtnSelectAllClicked);
            for (int i = 0; i < btnLines.Count; i++)
            {
                // This is a copy made inside the loop, so each listener captures its own line
                // number and not the shared loop index.
                byte line = (byte)(i + 1);
                // Each button needs a child named Text that has a Text component, or this line
                // throws a null reference.
                btnLines[i].transform.Find("Text").GetComponent<Text>().text = "" + line;
                btnLines[i].onClick.AddListener(() => BtnLineClicked(line));
            }
            // Draws the starting all-on state, since Awake only filled the list.
            UpdateButtons();
        }

        public void Show(bool show)
        {
            if (show)
            {
                transform.DOScale(Vector3.one, TIME_SHOW_UP).SetEase(Ease.OutBack);
            }
            else
            {
                transform.DOScale(Vector3.zero, TIME_SHOW_UP).SetEase(Ease.InBack);
            }
        }

        /// <summary>
        /// The selected line numbers in ascending order.
        /// </summary>
        public byte[] GetLinesSelected()
        {
            // ToArray returns a copy, so callers cannot change the selection through it.
            return linesSelected.ToArray();
        }

        private void BtnLineClicked(byte line)
        {
            if (linesSelected.Contains(line))
            {
                // Refusing to drop the last line keeps the selection from ever going empty.
                if (linesSelected.Count == 1) return;
                linesSelected.Remove(line);
            }
            else
            {
                linesSelected.Add(line);
                // Sorting restores ascending order after the append. For example, adding 3 to [1,
                // 5] gives [1, 3, 5].
                linesSelected.Sort();
            }
            ChangedLines();
        }

        private void BtnSelectAllClicked()
        {
            // Clearing first and then refilling with 1 to btnLines.Count leaves no duplicates,
            // whatever was selected before.
            linesSelected.Clear();
            for (int i = 0; i < btnLines.Count; i++)
            {
                linesSelected.Add((byte)(i + 1));
            }
            ChangedLines();
        }

        private void ChangedLines()
        {
            UpdateButtons();
            // With no PokemonScript instance, the buttons are redrawn and nobody is notified.
            if (PokemonScript.instance != null)
            {
                PokemonScript.instance.OnUpdateView("ChangedLines");
            }
        }

        private void UpdateButtons()
        {
            for (int i = 0; i < btnLines.Count; i++)
            {
                // Button i stands for line i + 1, hence the offset.
                btnLines[i].image.sprite = linesSelected.Contains((byte)(i + 1)) ? sprLineOn : sprLineOff;
            }
        }
    }
}
