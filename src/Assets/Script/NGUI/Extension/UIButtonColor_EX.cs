/*
 * Per-target colour tinting for a button. Init captures each tweenTargets entry's resting colour
 * into mColors at the same index. Hover and press events then tween each target with TweenColor
 * toward the colour at its index in the matching list, falling back to index 0 when that list is
 * shorter. OnDisable snaps running tweens back to the resting colours and stops them. Init runs
 * from Start, or on first use from defaultColors, OnPress or OnHover.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Simple extension on top of UIButtonColor that tweens the target widget's color instead of the rendered color.
/// </summary>

[AddComponentMenu("NGUI_EX/Interaction/Button Color Ex")]
public class UIButtonColor_EX : MonoBehaviour
{
	public List<GameObject>	tweenTargets;
	public List<Color>	hoverColorList;
	public List<Color>	pressedColorList;
	public List<Color>	disabledColorList;
	
	public float	duration;
	
	protected List<Color>	mColors;
	protected bool	mStarted;
	protected bool	mHighlighted;

	public List<Color>	defaultColors
	{
		get
		{
			if (!mStarted) Init();
			return mColors;
		}
		set
		{
			mColors = value;
		}
	}

	public UIButtonColor_EX()
	{
		List<Color> toAddList;
		
		toAddList = new List<Color>();
		toAddList.Add( Color.white );
		hoverColorList = toAddList;
		
		toAddList = new List<Color>();
		toAddList.Add( Color.grey );
		pressedColorList = toAddList;

		toAddList = new List<Color>();
		toAddList.Add( Color.grey );
		disabledColorList = toAddList;
		
		duration = 0.1f;
	}

	void Start () {if (!mStarted) { Init(); mStarted = true; }	}

	/// <summary>
	/// On re-enable, the hover state is applied again only if the button was highlighted before,
	/// using NGUI's current highlight check.
	/// </summary>
	protected virtual void OnEnable() {	if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); }

	void OnDisable()
	{
		// for vaporize bug different panel setting
		if( mStarted && tweenTargets != null && tweenTargets.Count > 0 ) {
			for( int i = 0 ; i < tweenTargets.Count ; i++ ) {
				var target = tweenTargets[ i ];
				TweenColor tc = target.GetComponent<TweenColor>();
				if ( tc != null ){
					tc.color = mColors[ i ];
					tc.enabled = false;
				}
			}
		}
	}

	protected void Init ()
	{
		// Each empty colour list gets one default entry, so the index-0 fallback in OnPress and
		// OnHover has something to read.
		if (hoverColorList.Count == 0) hoverColorList.Add( Color.white );
		if (pressedColorList.Count == 0) pressedColorList.Add( Color.grey );
		if (disabledColorList.Count == 0) disabledColorList.Add( Color.grey );

		if( tweenTargets == null ) tweenTargets = new List<GameObject>();
		// If no targets are assigned, every UIWidget on this object and its children becomes a
		// target.
		if( tweenTargets.Count == 0 ) {
			var tgts = gameObject.GetComponentsInChildren<UIWidget>();
			foreach( var target in tgts ) {
				tweenTargets.Add( target.gameObject );
			}
		}


		for( int i = 0 ; i < tweenTargets.Count ; i++ ) {
			var tweenTarget = tweenTargets[ i ];
			var widget = tweenTarget.GetComponent<UIWidget>();
			if( mColors == null ) {
				mColors = new List<Color>();
			}
			// The resting colour comes from the widget if there is one, otherwise from the
			// renderer's material, otherwise from a light. If none of these exist, the component
			// disables itself.
			if (widget != null) {
				mColors.Add( widget.color );
			}
			else{
				Renderer ren = tweenTarget.renderer;
				if ( ren != null ){
					mColors.Add( ren.material.color );
				}
				else{
					Light lit = tweenTarget.light;
					if ( lit != null ){
						mColors.Add( lit.color );
					}
					else{
						Debug.LogWarning( NGUITools.GetHierarchy(gameObject) + " has nothing for UIButtonColor_EX to color", this);
						enabled = false;
					}
				}
			}
			OnEnable();
		}
	}
	
	public virtual void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if (!mStarted) Start();
			
			for( int i = 0 ; i < tweenTargets.Count ; i++ ) {
				var target = tweenTargets[ i ];
				Color pressed = hoverColorList[ (i < hoverColorList.Count ) ? i : 0 ];
				Color hover = pressedColorList[ (i < pressedColorList.Count ) ? i : 0 ];
				if( target != null ){
					TweenColor.Begin( target, duration, isPressed ? hover : (UICamera.IsHighlighted(gameObject) ? pressed : mColors[i]));
				}
			}
		}
	}
	
	public virtual void OnHover (bool isOver)
	{
		if (enabled)
		{
			if (!mStarted) Start();
			
			for( int i = 0 ; i < tweenTargets.Count ; i++ ) {
				var target = tweenTargets[ i ];
				Color hover = hoverColorList[ (i < hoverColorList.Count ) ? i : 0 ];
				TweenColor.Begin( target, duration, isOver ? hover : mColors[ i ]);
			}
			mHighlighted = isOver;
		}
	}
}
