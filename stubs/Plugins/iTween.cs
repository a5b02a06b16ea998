// Stand-in for iTween (Pixelplacement): the audio tween sets the target's AudioSource at once; Stop has nothing to stop.
using UnityEngine;

public class iTween : MonoBehaviour
{
	public static void AudioTo(GameObject target, float volume, float pitch, float time)
	{
		AudioSource source = (target != null) ? target.GetComponent<AudioSource>() : null;
		if (source == null) return;
		source.volume = volume;
		source.pitch = pitch;
	}

	public static void Stop(GameObject target) { }
}
