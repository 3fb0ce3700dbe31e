/*
 * Shows server-announced events one at a time in a title, a text and a Next button. ShowPopups and
 * the event button both restart at index 0, Next moves forward by one, and Show hides all three
 * elements once current passes the end.
 */
using CoUp.View;
using GameProtocol.EVN;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.Home.EventBox
{
    /// <summary>
    /// The event popups the server announces in the lobby: shown one after another when they
    /// arrive, and again from the event button.
    /// </summary>
    public class EventViewScript : MonoBehaviour
    {
        public static EventViewScript Instance;

        [SerializeField] private Text txtTitle;
        [SerializeField] private Text txtContent;
        [SerializeField] private UIButton btnNext;

        /// <summary>
        /// This starts as an empty array rather than null, so the Show call in Awake finds nothing
        /// and hides the elements.
        /// </summary>
        private Popup[] popups = new Popup[0];
        private int current;

        private void Awake()
        {
            Instance = this;
            Show();
        }

        private void Start()
        {
            btnNext.onClick.AddListener(BtnNextClicked);
        }

        public void ShowPopups(Popup[] list)
        {
            popups = list;
            OnClickButtonEvent();
        }

        public void OnClickButtonEvent()
        {
            current = 0;
            Show();
        }

        private void BtnNextClicked()
        {
            current++;
            Show();
        }

        private void Show()
        {
            // With two popups, indices 0 and 1 are shown; the second Next sets current to 2 and
            // hides the button along with the rest.
            bool isShow = current < popups.Length;
            txtTitle.gameObject.SetActive(isShow);
            txtContent.gameObject.SetActive(isShow);
            btnNext.gameObject.SetActive(isShow);
            if (isShow)
            {
                txtTitle.text = popups[current].Title;
                txtContent.text = popups[current].Content;
            }
        }
    }
}
