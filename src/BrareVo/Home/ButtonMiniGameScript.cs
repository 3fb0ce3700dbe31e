/*
 * Shows a floating mini-game launcher: the panel button slides a menu in and out through the
 * Animator's "Show" bool, and three game buttons open a mini-game for a logged-in user. On first
 * use the CaoThap and MiniPoker views are loaded from an asset bundle, parented under the holder
 * and cached in their fields, so later clicks just show the cached view. TrenDuoi opens only if
 * its view is already assigned. Every game button first hides the menu. The panel toggle is
 * skipped after a drag, using the flag the drag handler sets.
 */
using AssetBundles;
using GameProtocol.ATH;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using View.DialogEx;

namespace BrareVo.Home
{
	public class ButtonMiniGameScript : MonoBehaviour
	{
		[SerializeField]
		private ButtonMiniGameDragHandler btnButton;

		[SerializeField]
		private Button btnPanel;

		[SerializeField]
		private Button btnMiniPoker;

		[SerializeField]
		private Button btnCaoThap;

		[SerializeField]
		private Button btnTrenDuoi;

		[SerializeField]
		private Transform minigameHolder;

		[SerializeField]
		private CaoThap.CaoThapScript caoThapScript;

		[SerializeField]
		private MiniPoker.MiniPokerScript miniPokerScript;

		[SerializeField]
		private TrenDuoi.TrenDuoiScript trenDuoiScript;

		public static Dictionary<string, GameConfig> DicGameConfig = new Dictionary<string, GameConfig>();

		public static ButtonMiniGameScript Instance;

		private bool isShow;

		private Animator animator;

		private void Awake()
		{
			// Only the first instance to wake becomes Instance; later ones leave it unchanged.
			if (Instance == null)
			{
				Instance = this;
			}
		}

		private void Start()
		{
			// The Animator is fetched before the listeners are wired, because every listener uses
			// it.
			animator = GetComponent<Animator>();
			AddButtonListener();
		}

		private void AddButtonListener()
		{
			btnCaoThap.onClick.AddListener(BtnCaoThapClicked);
			btnTrenDuoi.onClick.AddListener(BtnTrenDuoiClicked);
			btnMiniPoker.onClick.AddListener(BtnMiniPokerClicked);
			// isShow flips and its new value goes to the Animator in one step. A press that ended
			// a drag of more than 10 units leaves the menu as it is.
			btnPanel.onClick.AddListener(() => { if (!btnButton.isDraged) animator.SetBool("Show", isShow = !isShow); });
		}

		public void BtnCaoThapClicked()
		{
			animator.SetBool("Show", false);
			if (AppConfig.ClientConfig.UserInfo.IS_LOGGED_IN)
			{
				if (caoThapScript != null)
				{
					caoThapScript.Show(show: true);
					return;
				}
				// The loading overlay stays up until the bundle callback runs, and is hidden there
				// once the prefab has been created.
				DialogExViewScript.Instance.ShowLoading(isShow: true);
				LoadAssetBundle.LoadPrefab(TagAssetBundle.Tag_Prefab.TAG_PREFAB_MINIGAME, "CaoThap", delegate(GameObject go)
				{
					DialogExViewScript.Instance.ShowLoading(isShow: false);
					go.transform.SetParent(minigameHolder);
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = Vector3.zero;
					go.name = "CaoThap";
					caoThapScript = go.GetComponent<CaoThap.CaoThapScript>();
					if (caoThapScript != null)
					{
						caoThapScript.Show(show: true);
					}
				});
			}
		}

		public void BtnMiniPokerClicked()
		{
			animator.SetBool("Show", false);
			if (AppConfig.ClientConfig.UserInfo.IS_LOGGED_IN)
			{
				if (miniPokerScript != null)
				{
					miniPokerScript.Show(show: true);
					return;
				}
				DialogExViewScript.Instance.ShowLoading(isShow: true);
				LoadAssetBundle.LoadPrefab(TagAssetBundle.Tag_Prefab.TAG_PREFAB_MINIGAME, "MiniPoker", delegate(GameObject go)
				{
					DialogExViewScript.Instance.ShowLoading(isShow: false);
					go.transform.SetParent(minigameHolder);
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = Vector3.zero;
					go.name = "MiniPoker";
					miniPokerScript = go.GetComponent<MiniPoker.MiniPokerScript>();
					if (miniPokerScript != null)
					{
						miniPokerScript.Show(show: true);
					}
				});
			}
		}

		private void BtnTrenDuoiClicked()
		{
			animator.SetBool("Show", false);
			if (AppConfig.ClientConfig.UserInfo.IS_LOGGED_IN && trenDuoiScript != null)
			{
				trenDuoiScript.Show(show: true);
			}
		}
	}
}
