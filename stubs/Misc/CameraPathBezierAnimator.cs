// Stand-in for the Camera Path Animator plug-in: Play runs the path's progress from 0 to 1 over pathTime seconds; the camera is not moved.
using UnityEngine;

public class CameraPathBezierAnimator : MonoBehaviour
{
	public float pathTime = 10f;
	public float percentage;
	bool m_playing;

	public void Play() { m_playing = true; }

	public void Stop()
	{
		m_playing = false;
		percentage = 0f;
	}

	void Update()
	{
		if (m_playing)
			percentage = Mathf.Clamp01(percentage + Time.deltaTime / pathTime);
	}
}
