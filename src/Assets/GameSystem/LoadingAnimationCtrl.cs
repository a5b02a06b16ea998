/*
 * Each frame, shows or hides the child named loading so its active state follows the public isPlay
 * flag.
 */
using UnityEngine;

public class LoadingAnimationCtrl : MonoBehaviour {
	
	private GameObject m_loadingRootObj = null;
	public bool isPlay = false;
	
	void Start () {
		m_loadingRootObj = Util.findChildRecursion(gameObject.transform, "loading");
	}
	
	void Update () {
		if (NGUITools.GetActive(m_loadingRootObj) != isPlay) {
			NGUITools.SetActive(m_loadingRootObj, isPlay);
		}
	}
}
