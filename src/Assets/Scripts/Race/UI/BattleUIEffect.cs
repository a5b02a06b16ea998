/*
 * Relays named messages from its effect object to a listener, passing itself as the argument.
 * SetEventLisenerObj must run before any relay.
 */
using UnityEngine;


public class BattleUIEffect : MonoBehaviour
{
	private GameObject m_EventLisenerObj;
	
	public void SetEventLisenerObj( GameObject obj )
	{
		m_EventLisenerObj = obj;
	}
	
	void OnSendMessage( string methodName )
	{
		m_EventLisenerObj.SendMessage( methodName, gameObject );
	}
	
	void OnDelete()
	{
		OnSendMessage( "OnClearEffect" );
	}
}
