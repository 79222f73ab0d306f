/*
 * Once at Start, it picks the icon setting whose invalid session type equals the one in
 * SessionData. It then shows that icon by setting the UISprite's sprite name to the texture's
 * name.
 */
using System.Collections.Generic;
using Core.Server;
using UnityEngine;
using System;
using UnitySlot;

public class RuptureSessionIcon : MonoBehaviour
{
    public List<RuptureSessionIconSetting> ruptureSessionIconSetting;
    private UISprite mSprite;  

    private void Start()
    {
        SetStatusIcon();
    }

    private void SetStatusIcon()
    {
        mSprite = gameObject.GetComponent<UISprite>();
        mSprite.spriteName = GetStatusIcon().name;
    }

    private Texture2D GetStatusIcon()
    {
        InvalidSessionType invSessionType = SessionData.Instance.InvalidSessionType;

        // The first matching entry in list order wins.
        foreach (RuptureSessionIconSetting icon in ruptureSessionIconSetting)
        {
            if (icon.invalidSessionType.Equals(invSessionType))
                return icon.texture;
        }

        return null;
    }
}
