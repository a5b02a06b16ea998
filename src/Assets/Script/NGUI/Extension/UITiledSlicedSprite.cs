using UnityEngine;

/// <summary>
/// Tiled Sliced Sprite
/// </summary>

[ExecuteInEditMode]
public class UITiledSlicedSprite : UISprite {
	public UITiledSlicedSprite(){}

	/// <summary>
	/// Always reports TiledSliced, whatever type is set in the inspector.
	/// </summary>
	override public UISprite.Type type
	{
		get
		{
			return Type.TiledSliced;
		}
	}
}
