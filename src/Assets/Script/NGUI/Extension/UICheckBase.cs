/*
 * Base for checkable widgets. Subclasses hook OnAwake and OnStart and override Set. A click
 * toggles isChecked, but the setter ignores writes until Start has run.
 */
using UnityEngine;

public abstract class UICheckBase : MonoBehaviour {
	private bool m_started;
	public bool startsChecked=true;
	private bool m_checked=true;
	
	public bool isChecked{
		get{return m_checked;}
		set{
			if(m_started){
				Set(value);
			}
		}
	}
	
	void Awake(){
		OnAwake();
	}
	
	void Start(){
		// Inverting the state first means the following Set(startsChecked) always sees a change of
		// state.
		m_checked=!startsChecked;
		OnStart();
		m_started=true;
		Set(startsChecked);
	}
	
	protected virtual void OnAwake(){
	}
	
	protected virtual void OnStart(){
	}
	
	void OnClick(){
		if(enabled){
			isChecked = !isChecked;
		}
	}
	
	protected virtual void Set(bool _state){
		if(!m_started){
			m_checked=_state;
			startsChecked=_state;
		}else{
			if(m_checked != _state){
				m_checked = _state;
			}
		}
	}
}
