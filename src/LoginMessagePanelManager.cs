/*
 * Shows one news item. It sets the title and description labels at once, stores the link for
 * LoadSeeMoreURL, and loads the thumbnail with WWW into the sprite when the download completes.
 */
using UnityEngine;
using System.Collections;

public class LoginMessagePanelManager : MonoBehaviour
{
    public UILabel labelTitle;
    public UILabel labelDescription;
    public UI2DSprite spriteThumbnail;
    public string Url;

    public void SetPanel(string title, string description, string thumbUrl, string urlSeeMore)
    {
        this.labelDescription.text = description;
        this.labelTitle.text = title;
        this.Url = urlSeeMore;

        // The labels are already set; the thumbnail appears later, after the download finishes.
        StartCoroutine(DownloadThumbnail(thumbUrl));
    }

    IEnumerator DownloadThumbnail(string thumbUrl)
    {
        WWW www = new WWW(thumbUrl);
        yield return www;
        this.spriteThumbnail.sprite2D = www.texture.ToSprite();
        www.Dispose();
    }

    public void LoadSeeMoreURL()
    {
        Application.OpenURL(this.Url);
    }
}
