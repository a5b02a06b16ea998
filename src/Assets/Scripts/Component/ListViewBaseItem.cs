/*
 * Base component for list rows. Awake collects the UILabels that are direct children of a
 * descendant named "Status". It also makes sure a ChangeSpriteItem is on the row. Labels are
 * addressed by the name that follows "label_", and sprite calls are passed on to the
 * ChangeSpriteItem. Subclasses that override Awake must call base.Awake, or the lookups have
 * nothing to search.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class ListViewBaseItem : MonoBehaviour {

	//ラベル用のコンポーネントのリストを取得出来ます getLabel("stamina");
	//子オブジェクト内に「label_XXXXXXXXXX」の名前を持つUILabelにアクセス出来ます
	private List<UILabel>				mStatusLabelList;

	//キャラの絵などなんか変化させる場合使用
	private ChangeSpriteItem			mChangeSpriteItem;

	protected virtual void Awake()
	{
		this.mStatusLabelList	= new List<UILabel>();
		GameObject labelRoot = Util.findChildRecursion(this.gameObject.transform, "Status");
		if( labelRoot )
		{
			foreach(Transform label_obj in labelRoot.transform)
			{
				UILabel label = label_obj.gameObject.GetComponent<UILabel>();
				if( !label )
				{
					continue;
				}
				this.mStatusLabelList.Add( label );
			}
		}

		//キャラの絵などなんか変化させる場合使用
		this.mChangeSpriteItem	= this.gameObject.GetComponent<ChangeSpriteItem>();
		// A row without a ChangeSpriteItem gets one, so changeSprite and changeSpriteEnable always
		// have a target.
		if(!this.mChangeSpriteItem)
		{
			this.mChangeSpriteItem	= this.gameObject.AddComponent<ChangeSpriteItem>();
		}
	}

	public UILabel getLabel(string _param_name)
	{
		// getLabel("stamina") returns the first collected label named "label_stamina", or null.
		UILabel label = this.mStatusLabelList.Find( x => { return x.name.Equals(	string.Format("label_{0}",_param_name)); } );
		return label;
	}

	public virtual void setLabel(string _param_name, int val)
	{
		UILabel _label = this.getLabel(_param_name);
		if( _label )
		{
			// Formats with the current culture; for example, 120 becomes "120".
			_label.text	= string.Format("{0}",val);
		}
	}
	public virtual void setLabel(string _param_name, string val)
	{
		UILabel _label = this.getLabel(_param_name);
		if( _label )
		{
			_label.text	= val;
		}
	}	
	public virtual void setLabel(string _param_name, float val)
	{
		UILabel _label = this.getLabel(_param_name);
		if( _label )
		{
			_label.text	= string.Format("{0}",val);
		}
	}	

	public virtual int getLabelInt(string _param_name)
	{
		int _val = 0;
		UILabel _label = this.getLabel(_param_name);
		// A missing label or empty text gives 0; text that is not an integer makes int.Parse
		// throw.
		if( _label && !string.IsNullOrEmpty( _label.text ) )
		{
			_val	= int.Parse(_label.text);
		}
		return _val;
	}	

	public virtual string getLabelStr(string _param_name)
	{
		// Returns an empty string when no label matches.
		string _val = string.Empty;
		UILabel _label = this.getLabel(_param_name);
		if( _label )
		{
			_val = _label.text;
		}
		return _val;
	}

	//指定したparam_nameの画像を変更する
	public void changeSprite(string param_name, string sprite_name, bool make_pixcel_perfect)
	{
		this.mChangeSpriteItem.changeSprite(param_name, sprite_name, make_pixcel_perfect);
	}

	//指定したparam_nameの画像を表示・非表示する
	public void changeSpriteEnable(string param_name, bool enable)
	{
		this.mChangeSpriteItem.setSpriteEnable(param_name, enable);
	}

}
