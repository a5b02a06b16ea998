/*
 * Finds NGUI labels, sliders and sprites by naming convention and lets callers read or write them
 * by exact object name. scanWidgets fills three lists from a target object and its children,
 * keeping only objects whose names contain the matching prefix. The get methods prune destroyed
 * entries and look up by name. The set and get helpers do nothing, or return a default, when no
 * widget has that name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class WidgetCollectionCtrl : MonoBehaviour
{
	private List<UILabel> mSimpleListViewLabelList;
	
	private List<UISlider> mSimpleListViewSliderList;
	
	private List<UISprite> mSimpleListViewSpriteList;

	/// <summary>
	/// Subclasses may override the prefixes to change which objects scanWidgets keeps.
	/// </summary>
	public virtual string PREFIX_LABEL_NAME
	{
		get
		{
			return "label_";
		}
	}
	
	public virtual string PREFIX_SLIDER_NAME
	{
		get
		{
			return "slider_";
		}
	}
	
	public virtual string PREFIX_SPRITE_NAME
	{
		get
		{
			return "sprite_";
		}
	}	

	protected virtual void Awake()
	{
		scanWidgets(gameObject);
	}

	/// <summary>
	/// Each call rebuilds all three lists from scratch, so it can be rerun after the hierarchy
	/// changes. The filter is a substring test: label_player_level and title_label_x both pass the
	/// label prefix, while title does not.
	/// </summary>
	public void scanWidgets(GameObject target )
	{
		mSimpleListViewLabelList = new List<UILabel>();
		
		foreach( UILabel elem in target.GetComponents<UILabel>() )
		{
			mSimpleListViewLabelList.Add(elem);
		}
		
		foreach( UILabel elem in target.GetComponentsInChildren<UILabel>() )
		{
			mSimpleListViewLabelList.Add(elem);
		}
				
		mSimpleListViewLabelList.RemoveAll( x => !x.name.Contains( PREFIX_LABEL_NAME ) );	

		mSimpleListViewSliderList = new List<UISlider>();
		
		foreach( UISlider elem in target.GetComponents<UISlider>() )
		{
			mSimpleListViewSliderList.Add(elem);
		}
		
		foreach( UISlider elem in target.GetComponentsInChildren<UISlider>() )
		{
			mSimpleListViewSliderList.Add(elem);
		}
				
		mSimpleListViewSliderList.RemoveAll( x => !x.name.Contains( PREFIX_SLIDER_NAME ) );
		
		mSimpleListViewSpriteList = new List<UISprite>();
		
		foreach( UISprite elem in target.GetComponents<UISprite>() )
		{
			mSimpleListViewSpriteList.Add(elem);
		}
		
		foreach( UISprite elem in target.GetComponentsInChildren<UISprite>() )
		{
			mSimpleListViewSpriteList.Add(elem);
		}
		
		mSimpleListViewSpriteList.RemoveAll( x => !x.name.Contains( PREFIX_SPRITE_NAME ) );		
	}	

	public UILabel getLabel( string param_name )
	{
		// Unity's overloaded null check also treats destroyed components as null, so widgets
		// removed since the last scan are dropped before the search.
		mSimpleListViewLabelList.RemoveAll( x => x == null );

		// The first widget whose name matches exactly wins; null is returned when none does.
		UILabel target = mSimpleListViewLabelList.Find( x => x && x.name.Equals( param_name ) );

		return target;
	}

	public UISlider getSlider( string param_name )
	{
		mSimpleListViewSliderList.RemoveAll( x => x == null );

		UISlider target = mSimpleListViewSliderList.Find( x => x && x.name.Equals( param_name ) );
		
		return target;
	}

	public UISprite getSprite( string param_name )
	{
		mSimpleListViewSpriteList.RemoveAll( x => x == null );

		UISprite target = mSimpleListViewSpriteList.Find( x => x && x.name.Equals( param_name ) );
		
		return target;
	}	
	
	public void setLabel( string param_name, int val )
	{
		UILabel target = getLabel( param_name );

		if( target )
		{
			target.text = string.Format( "{0}", val );
		}
	}	
	
	public void setLabel( string param_name, string val )
	{
		UILabel target = getLabel( param_name );
		
		if( target )
		{
			target.text = val;
		}
	}

	public void setLabel( string param_name, float val )
	{
		UILabel target = getLabel( param_name );
		
		if( target )
		{
			target.text = string.Format( "{0}", val );
		}
	}	
	
	/// <summary>
	/// Returns 0 when the label is missing or its text is empty; any other text must be a valid
	/// integer, or int.Parse throws.
	/// </summary>
	public int getLabelInt(string param_name)
	{
		int result = 0;

		UILabel target = getLabel( param_name );
		
		if ( target && !string.IsNullOrEmpty(target.text) )
		{
			result = int.Parse(target.text);
		}
		
		return result;
	}
	
	public string getLabelStr(string param_name)
	{
		string result = string.Empty;
		
		UILabel target = getLabel( param_name );
		
		if ( target )
		{
			result = target.text;
		}
		
		return result;
	}

	public void setSlider( string param_name, float val )
	{
		UISlider target = getSlider( param_name );
		
		if( target )
		{
			target.sliderValue = val;
		}
	}
	
	public float getSliderValue( string param_name )
	{
		float result = 0f;
		
		UISlider target = getSlider( param_name );
		
		if( target )
		{
			result = target.sliderValue;
		}
		
		return result;
	}
	
	/// <summary>
	/// The sprite only switches when the target's atlas contains sprite_name; an unknown name
	/// leaves it unchanged. With the flag set, MakePixelPerfect then resizes the sprite to the new
	/// image's native size.
	/// </summary>
	public void changeSprite( string param_name, string sprite_name, bool is_make_pixcel_perfect )
	{		
		UISprite target = getSprite( param_name );
		
		if ( target )
		{
			UIAtlas.Sprite sprite = target.atlas.GetSprite( sprite_name );
			
			if ( sprite != null )
			{
				target.spriteName = sprite_name;
	
				if ( is_make_pixcel_perfect )
				{
					target.MakePixelPerfect();
				}
			}
		}
	}
	
	public void changeSpriteEnable( string param_name, bool enable )
	{		
		UISprite target = getSprite( param_name );
		
		if ( target )
		{
			target.enabled = enable;
		}
	}	
}
