/*
 * Pulls a coin toward the player after it touches a trigger that is tagged "RhinboSensor" and
 * named "Magnet". Awake caches the transform and its starting rotation, and OnEnable restores both
 * rotation and flag so a re-enabled coin behaves like a fresh one. The trigger starts a 40-frame
 * coroutine that eases the coin toward Rhinbo.current's transform.
 */
using UnityEngine;
using System.Collections;

public class Coin : MonoBehaviour
{
	private	Transform myTransform;

	private Vector3 _startPosition;
	private Quaternion _defaultRotation;

	private bool _magnet = false;
	private float _magnetSpeed = 5f;

	private void Awake ()
	{
		myTransform = transform;
		_defaultRotation = myTransform.localRotation;
	}

	private void OnEnable ()
	{
		// Ends a pull that is still running, so a re-enabled coin does not keep moving toward the
		// player.
		StopAllCoroutines();
		// reset rotation:
		myTransform.localRotation = _defaultRotation;
		_magnet = false;
	}

	private void OnTriggerEnter (Collider collider)
	{
		if ( collider.tag == "RhinboSensor" && collider.name == "Magnet" && !_magnet ) 
		{ 
			_magnet = true;
			StartCoroutine(EnableMagnet());
		}

	}

	IEnumerator EnableMagnet ()
	{
		int duration = 40;
		Transform _rhinboTransform = Rhinbo.current.myTransform;

		for ( int i=0;i<duration;i++)
		{
			// The blend factor grows by one each frame: at 60 fps frame 0 covers 5/60 ≈ 8% of the
			// gap and frame 39 covers 44/60 ≈ 73%.
			Vector3 _pos = Vector3.Lerp(myTransform.position,_rhinboTransform.position,
			                                        Time.deltaTime*(_magnetSpeed+i));

			if ( _rhinboTransform.forward.z > 0f )
			{
				_pos.x = Mathf.Lerp(_pos.x,_rhinboTransform.position.x,
				                           Time.deltaTime*(_magnetSpeed+i));
			}

			myTransform.position = _pos;

			//--
			yield return null;
		}

		yield return null;

	}
}
