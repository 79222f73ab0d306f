/*
 * Each frame, sets this sprite to the entry of sprites picked by the inherited step, once the
 * UI2DSprite has been found in Start.
 */
using UnityEngine;

public class GnomeInfoDoubleStep : RiskStepController
{
	public Sprite[] sprites;
	
	private UI2DSprite _sprite;

	private void Start()
	{
	    _sprite = GetComponent<UI2DSprite>();
	}

    protected override void Update()
	{
	    if (_sprite == null) return;
		_sprite.sprite2D = sprites [step];
	}
}
