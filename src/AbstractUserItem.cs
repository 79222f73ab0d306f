using System.Collections;
using UnityEngine;

/// <summary>
/// Базовый контроллер для работы со своими друзьями и пользователями: отображает фото и имя.
/// </summary>
public abstract class AbstractUserItem : MonoBehaviour 
{
    /// <summary>
    /// Default аватар.
    /// </summary>
    public UISprite DefaultAvatar;

    /// <summary>
    /// Системный аватар.
    /// </summary>
    public UISprite SystemAvatar;
        
    /// <summary>
    /// Аватар.
    /// </summary>
    public UITexture Avatar;

    /// <summary>
    /// Имя
    /// </summary>
    public UILabel Name;

    /// <summary>
    /// Ссылка на аватар.
    /// </summary>
    [HideInInspector]
    public string AvatarLink;

    private void Start()
    {
        // The texture is cleared so that the load condition below, which requires mainTexture to
        // be null, can pass.
        Avatar.mainTexture = null;
        StartCoroutine(UpdateAvatar());
    }

    private IEnumerator UpdateAvatar()
    {
        // This polls every 0.5 s until the cached image appears or no load is needed. Each pass
        // that misses the cache starts another download.
        while (true)
        {
            LogUtil.D(string.Format("Trying load avatar for [{0}] url [{1}]", Name, AvatarLink));

            // Stub or "system" links, an enabled avatar, or an existing texture all skip loading;
            // the placeholder sprite is shown only while no texture is loaded.
            if (AvatarLink != null && 
                !AvatarLink.Contains("stub_50x50.gif") && 
                !AvatarLink.Contains("system") && 
                !Avatar.enabled && 
                Avatar.mainTexture == null)
            {
                Texture2D logo = ImageDownloader.Instance.LoadImageFromCache(AvatarLink);

                if (logo != null)
                {
                    HideDefaultAvatars();

                    Avatar.mainTexture = logo;
                    Avatar.enabled = true;

                    yield break;
                }
                else
                {
                    SetAvatarsState();

                    // A placeholder sprite is shown while LoadImage fills the Avatar texture. The
                    // next pass finds the texture and hides the placeholders.
                    StartCoroutine(ImageDownloader.Instance.LoadImage(Avatar, GetTempDefaultAvatar(), AvatarLink));
                }
            }
            else
            {
                if (Avatar.mainTexture == null)
                {
                    SetAvatarsState();
                }
                else
                {
                    HideDefaultAvatars();
                }
                yield break;
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    private void SetSpriteState(UISprite avatar, bool state)
    {
        if (avatar != null)
        {
            avatar.enabled = state;
        }
    }
    
    private UISprite GetTempDefaultAvatar()
    {
        // The system sprite is preferred as the placeholder when it is assigned.
        return SystemAvatar == null ? DefaultAvatar : SystemAvatar;
    }

    private void HideDefaultAvatars()
    {
        SetSpriteState(DefaultAvatar, false);
        SetSpriteState(SystemAvatar, false);
    }

    private void SetAvatarsState()
    {
        HideDefaultAvatars();

        // Links containing "system" use the system sprite. All others, including null or empty
        // links, use the default sprite.
        if (!string.IsNullOrEmpty(AvatarLink) && AvatarLink.Contains("system"))
        {
            SetSpriteState(SystemAvatar, true); 
        }
        else
        {
            SetSpriteState(DefaultAvatar, true);
        }
    }
}
