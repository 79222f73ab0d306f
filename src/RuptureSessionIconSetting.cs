/*
 * Serializable pairing of an invalid-session type with the texture shown for it.
 */
using UnityEngine;
using System;
using Core.Server;

[Serializable()]
public class RuptureSessionIconSetting
{
	public InvalidSessionType invalidSessionType;
	public Texture2D texture;
}
