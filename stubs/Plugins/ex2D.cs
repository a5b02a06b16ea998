// Stand-in for ex2D (exDev) exPlane, exSprite, exSpriteAnimation, exSpriteAnimState: they keep camera and animation state; nothing is drawn.
using UnityEngine;

public class exPlane : MonoBehaviour
{
	public Camera renderCamera;
}

public class exSprite : exPlane
{
}

public class exSpriteAnimState
{
	public float time;
}

public class exSpriteAnimation : MonoBehaviour
{
	// As if the default animation played from the start.
	exSpriteAnimState mCurrent = new exSpriteAnimState();

	public exSpriteAnimState GetCurrentAnimation() { return mCurrent; }

	public void Play(string name, float time)
	{
		mCurrent = new exSpriteAnimState { time = time };
	}
}
