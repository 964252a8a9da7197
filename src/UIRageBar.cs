/*
 * While pulsing, Update swings the bar's alpha from 0 to 1 and back once a second through PingPong
 * on doubled time; StopPulse leaves the bar fully opaque.
 */
using UnityEngine;
using UnityEngine.UI;

// Blinks the full rage bar until rage mode starts.
public class UIRageBar : MonoBehaviour
{
	public Image Bar;

	private bool _isPulsing = false;

	private void Update ()
	{
		if ( _isPulsing )
		{
			SetAlpha(Mathf.PingPong(Time.time * 2f,1f));
		}
	}

	public void Pulse ()
	{
		_isPulsing = true;
	}

	public void StopPulse ()
	{
		_isPulsing = false;
		SetAlpha(1f);
	}

	private void SetAlpha (float alpha)
	{
		Color _color = Bar.color;
		_color.a = alpha;
		Bar.color = _color;
	}
}
