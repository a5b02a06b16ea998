/*
 * Widget that, when a collider is present, replaces relativePadding with the collider bounds as
 * (minX, maxX, minY, maxY) and logs each result.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIWidgetBounds_EX : UIWidget
{
	public override Vector4 relativePadding{
		get{
			if(collider){
				Bounds b = collider.bounds;
				float minX		= (b.center.x - b.size.x * 0.5f);
				float maxX		= (b.center.x + b.size.x * 0.5f);
				float minY		= (b.center.y - b.size.y * 0.5f);
				float maxY		= (b.center.y + b.size.y * 0.5f);
				Vector4 padding	= new Vector4(minX, maxX, minY, maxY);
				Debug.Log("padding:"+padding);
				return padding;
			}else{
				return base.relativePadding;
			}
		}
	}
}
