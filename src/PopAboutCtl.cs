/*
 * Shows a scrollable about page built from a numbered series of images fetched one at a time from
 * a fixed remote folder, stopping at the first request that fails. Start is a coroutine that first
 * builds a back button and an empty vertical ScrollRect, then appends each downloaded image below
 * the previous one and grows the content height to match. The first image also carries a label
 * with the app version. If not even the first image loads, the popup destroys itself. Closing goes
 * through PopUIManager, which in turn calls Close to destroy the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;


public class PopAboutCtl : PopBase
{
    IEnumerator Start()
    {
        Button btn = UguiMaker.newButton("btnReturn", transform, eAtlasName.online_sprite.ToString(), eSprite.icon_back_nor.ToString(), LoadResourcesEnum.Ab);
        btn.image.rectTransform.anchoredPosition = new Vector2(Common.gWidth * -0.5f + 60f, Common.gHeight * 0.5f - 60f);
        btn.transition = Selectable.Transition.SpriteSwap;
        SpriteState state = new SpriteState();
        state.disabledSprite = ResManager.GetSprite("online_sprite", "icon_back_nor", LoadResourcesEnum.Ab);
        state.highlightedSprite = ResManager.GetSprite("online_sprite", "icon_back_nor", LoadResourcesEnum.Ab);
        state.pressedSprite = ResManager.GetSprite("online_sprite", "icon_back_press", LoadResourcesEnum.Ab);
        btn.spriteState = state;
        // Plays the click sound first and closes only after a 0.2 second delay through
        // RuntimeInvoke.
        btn.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayShort(SoundEnum.button_down);
            RuntimeInvoke.InvokePlay(0.2f, () =>
            {
                ClkClose();
            });
        });
        ScrollRect scroll = UguiMaker.newGameObject<ScrollRect>("scroll", this.transform);
        RectTransform context = UguiMaker.newGameObject("context", scroll.transform).GetComponent<RectTransform>();
        scroll.GetComponent<RectTransform>().sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
        scroll.movementType = ScrollRect.MovementType.Clamped;
        scroll.content = context;
        scroll.horizontal = false;
        // Pivot and anchors at top centre, so children placed at negative y stack downwards from
        // the top edge of the scroll area.
        context.pivot = new Vector2(0.5f, 1);
        context.anchorMax = new Vector2(0.5f, 1);
        context.anchorMin = new Vector2(0.5f, 1);
        context.sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
        context.anchoredPosition = Vector2.zero;
        // Keeps the back button drawn above the scroll view; it stays hidden until the first
        // request finishes, whether or not that request succeeded.
        btn.transform.SetAsLastSibling();
        btn.gameObject.SetActive(false);
        int jpgIndex = 1;
        Vector2 pos = Vector2.zero;
        List<RawImage> jpgs = new List<RawImage>();
        while (true)
        {
            string url = string.Empty;
            // The first image has no suffix; later ones use a two-digit index, so index 2 gives
            // "about_02" and index 12 gives "about_12".
            if (jpgIndex == 1)
                url = "http://update.example/app/about.jpg";
            else
                url = "http://update.example/app/about_" + (jpgIndex < 10 ? "0" + jpgIndex : jpgIndex.ToString()) + ".jpg";
            Debug.Log("Image url:" + url);
            WWW www = new WWW(url);
            yield return www;
            btn.gameObject.SetActive(true);
            // Any error, including a missing next image, ends the loop, so the number of pages is
            // simply how many consecutive indexes load.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(url + "\n" + www.error);
                break;
            }
            else
            {
                RawImage raw = UguiMaker.newGameObject<RawImage>("jpg", context);
                Texture2D texture = www.texture;
                raw.rectTransform.pivot = new Vector2(0.5f, 1);
                raw.rectTransform.anchorMax = new Vector2(0.5f, 1);
                raw.rectTransform.anchorMin = new Vector2(0.5f, 1);
                // Scales each image to the full screen width and keeps its aspect ratio: with
                // gWidth 1280 and a 640x960 texture the height is 1280*960/640 = 1920.
                raw.rectTransform.sizeDelta = new Vector2(Common.gWidth, 1f * Common.gWidth * texture.height / texture.width);
                raw.texture = texture;
                raw.texture.wrapMode = TextureWrapMode.Clamp;
                jpgs.Add(raw);
                // The version label is parented to the first image only, so it scrolls along with
                // that page.
                if (jpgIndex == 1)
                {
                    Text versionText = UguiMaker.newText("versionTxt", raw.transform);
                    versionText.transform.localScale = Vector3.one;
                    versionText.text = "版本号：V" + Application.version;
                    versionText.alignment = TextAnchor.MiddleCenter;
                    versionText.fontSize = 32;
                    versionText.font = Global.instance.mFontUI_Default;
                    versionText.fontStyle = FontStyle.Normal;
                    versionText.color = Color.white;
                    versionText.rectTransform.sizeDelta = new Vector2(600, 80);
                    versionText.rectTransform.anchoredPosition = new Vector2(0f, -130f);
                    versionText.raycastTarget = false;
                }
                jpgIndex++;
                // pos holds the running bottom edge: the first image sits at y 0, the next at
                // -1920 in the example above, and the content height becomes the absolute total.
                raw.rectTransform.anchoredPosition = pos;
                pos += new Vector2(0f, -raw.rectTransform.sizeDelta.y);
                context.sizeDelta = new Vector2(Common.gWidth, Mathf.Abs(pos.y));
            }
        }
        // Only reached after the loop breaks; with no pages at all the popup removes itself
        // instead of showing an empty screen.
        if (jpgs.Count == 0)
        {
            Destroy(gameObject);
            yield break;
        }
    }

    public override void Open()
    {

    }

    public override void Close()
    {
        Destroy(base.gameObject);
    }

    public void ClkClose()
    {
        PopUIManager.Close(PopEnum.About);
    }
}
