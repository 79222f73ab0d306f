/*
 * Sets this object's sprite to the name of the texture configured for a given status, taking the
 * first matching entry in the list.
 */
using System.Collections.Generic;
using Core.Server;
using UnityEngine;

public class SetStatusIcon : MonoBehaviour {
    public List<StatusIconSetting> statusIconSetting;

    private UISprite mSprite;

    public void StatusIcon(StatusType status) {
        mSprite = gameObject.GetComponent<UISprite>();
        mSprite.spriteName = GetStatusIcon(status).name;
    }

    Texture2D GetStatusIcon(StatusType status) {
        foreach (var row in statusIconSetting) {
            if (row.statusType == status) {
                return row.texture;
            }
        }
        return null;
    }
}
