/*
 * A popup view with a fade-and-scale show and hide, a close button that hides it, and a coroutine
 * that downloads an image into its panel. Hiding leaves the object alive at zero scale with bgHide
 * off, so the popup can be shown again.
 */
using CoUp.View;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WelvaToScript : MonoBehaviour
{
    [SerializeField]
    GameObject bgHide, container;

    [SerializeField]
    Image panelImage;

    [SerializeField]
    UIButton btnDeSau;

    [SerializeField]
    public UIButton btnWelvaTo;

    void Start()
    {
        //event close btn
        if (btnDeSau)
        {
            btnDeSau.onClick.AddListener(() => ShowPopup(false));
        }
    }

    public void ShowPopup(bool isShow)
    {
        if (isShow)
        {
            // The popup starts at scale 1.5 and transparent, then scales to one and fades in over
            // 0.2 s. bgHide turns on after the scale tween completes.
            container.transform.localScale = new Vector3(1.5f, 1.5f, 0f);
            container.GetComponent<CanvasGroup>().alpha = 0f;
            container.GetComponent<CanvasGroup>().DOFade(1f, 0.2f);
            container.transform.DOScale(Vector3.one, 0.2f).OnComplete(() =>
            {
                bgHide.gameObject.SetActive(true);
            });
        }
        else
        {
            container.GetComponent<CanvasGroup>().DOFade(0f, 0.2f);
            // The popup grows to 1.5 while it fades out, then snaps to zero scale so it takes no
            // input.
            container.transform.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.2f).OnComplete(() =>
            {
                container.transform.localScale = Vector3.zero;
                bgHide.gameObject.SetActive(false);
            });
        }
    }

    public IEnumerator LoadWelvaToImg(string url)
    {
        if (!string.IsNullOrEmpty(url))
        {
            WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                if (panelImage != null)
                {
                    // The sprite covers the whole downloaded texture. Alpha is raised to 1 only
                    // once an image has loaded.
                    panelImage.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
                    Color color = panelImage.color;
                    color.a = 1f;
                    panelImage.color = color;
                }
            }
            else
            {
                View.DialogEx.DialogExViewScript.Instance.ShowNotification(www.error);
            }
            www.Dispose();
        }
        yield return null;
    }
}
