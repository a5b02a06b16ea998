/*
 * Plays the boss entrance. Init starts "boss_enter" and OnSetWaitTimer arms a countdown. When the
 * countdown expires, Update plays "boss_enter_out" once, and OnEndEffect later deactivates the
 * object.
 */
using UnityEngine;

public class BossEnterEffect : MonoBehaviour {

	public GameObject m_MessageObj;
	public GameObject m_NameSpriteObj;
	public GameObject m_NameTextObj;
    public GameObject       m_IconSpriteObj;

	private bool m_IsEndEnterAnime;
	private float m_WaitTimer;
	
	public void Init()
	{
		m_IsEndEnterAnime = false;
		animation.PlayQueued("boss_enter");
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Clearing the flag after triggering means the exit clip starts only once per armed timer;
		// nothing counts down until OnSetWaitTimer runs.
		if( m_IsEndEnterAnime ==  true )
		{
			m_WaitTimer -= Time.deltaTime;
			if( m_WaitTimer <= 0.0f )
			{
				animation.Stop();
				animation.PlayQueued("boss_enter_out");
				m_IsEndEnterAnime = false;
			}
		}
	}
	
	public void SetMessage( string mes )
	{
		m_MessageObj.GetComponent<UILabel>().text = mes;
	}
	
	public void SetName( string name )
	{
		m_NameTextObj.GetComponent<UILabel>().text = name;
	}
    
	protected virtual void OnSetWaitTimer( float time )
	{
		m_WaitTimer = time;
		m_IsEndEnterAnime = true;
	}

    void OnEndEffect()
    {
        gameObject.SetActive(false);
    }
}
