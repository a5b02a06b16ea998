/*
 * Changes sprites on a UI item by a short parameter name. The UISprites that are direct children
 * of a root object are collected once, on first use. The root is set in the Inspector or found by
 * a recursive search for a child named "Texture". Each public method finds the child named
 * "texture_" plus the name and changes its sprite name, size or enabled flag. A name with no match
 * does nothing, and getSpriteName returns an empty string for it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChangeSpriteItem : MonoBehaviour
{
	public GameObject 	spriteRootObj;

	private List<UISprite>				m_changeTextureSpriteList;

	//------------------------------------------------------------------
	private void createChangeTextureSpriteList()
	{
		// The list is built only once, so sprites added under the root after the first lookup are
		// never found.
		if(m_changeTextureSpriteList == null)
		{
			m_changeTextureSpriteList = new List<UISprite>();
			if (!this.spriteRootObj)
			{
				this.spriteRootObj = Util.findChildRecursion(this.gameObject.transform, "Texture");
			}
			if( this.spriteRootObj )
			{
				// Only direct children of the root are checked; children without a UISprite are
				// skipped.
				foreach( Transform sprite_obj in this.spriteRootObj.transform)
				{
					UISprite sprite = sprite_obj.GetComponent<UISprite>();
					if( !sprite )
					{
						continue;
					}
					m_changeTextureSpriteList.Add( sprite );
				}
			}
		}	
	}

	//------------------------------------------------------------------
	public void changeSprite(string _param_name, string _sprite_name, bool _make_pixel_perfect)
	{
		UISprite	_sprite_obj = this.getSprite(_param_name);
		if(_sprite_obj)
		{
			// The sprite name changes only if the current atlas contains it; otherwise the sprite
			// stays as it was.
			UIAtlas.Sprite sprite	= _sprite_obj.atlas.GetSprite(_sprite_name);
			if ( sprite != null )
			{
				_sprite_obj.spriteName	= _sprite_name;
				if(_make_pixel_perfect)
				{
					_sprite_obj.MakePixelPerfect();
				}
			}
		}		
	}
	//------------------------------------------------------------------
	public void makePixelPerfect(string _param_name)
	{
		UISprite _sprite_obj = this.getSprite(_param_name);
		if(_sprite_obj)
		{
			_sprite_obj.MakePixelPerfect();
		}
	}
	//------------------------------------------------------------------
	public string getSpriteName(string _param_name)
	{
		string str = string.Empty;
		UISprite _sprite_obj = this.getSprite(_param_name);
		if(_sprite_obj)
		{
			str = _sprite_obj.spriteName;
		}
		return str;
	}
	//------------------------------------------------------------------
	public void setSpriteEnable(string _param_name, bool _enable)
	{
		UISprite _sprite_obj = this.getSprite(_param_name);
		if(_sprite_obj)
		{
			_sprite_obj.enabled = _enable;
		}
	}
	
	//------------------------------------------------------------------
	private UISprite getSprite(string _param_name)
	{
		this.createChangeTextureSpriteList();
		
		// For a param name of "face", this returns the first collected sprite whose object is
		// named "texture_face", or null.
		UISprite sprite = m_changeTextureSpriteList.Find( x => { return x.name.Equals(	string.Format("texture_{0}",_param_name)); } );
		return sprite;
	}			

}
