using UnityEngine;

// A police car or van: drives along its forward once its CarTrigger starts it; a hit or a
// ground pound destroys it and knocks it away.
public class CarMove : MonoBehaviour
{
	public float Speed = 20f;
	public bool Destroyed = false;

	private Transform myTransform;
	private bool _isDriving = false;
	private Vector3 _knock = Vector3.zero;

	private const float KnockForce = 30f;

	private void Awake ()
	{
		myTransform = transform;
	}

	private void Update ()
	{
		if ( _isDriving )
		{
			myTransform.position += myTransform.forward * Speed * Time.deltaTime;
		}

		if ( _knock.magnitude > 0.2f )
		{
			myTransform.position += _knock * Time.deltaTime;
			_knock = Vector3.Lerp(_knock,Vector3.zero,6f * Time.deltaTime);
		}
		else
		{
			_knock = Vector3.zero;
		}
	}

	public void StartDrive ()
	{
		if ( Destroyed )
		{
			return;
		}
		_isDriving = true;
	}

	public void OnHit (Vector3 dir)
	{
		Smash(dir);
	}

	public void OnBigJump (Vector3 dir)
	{
		Smash(dir);
	}

	// a charge smashes a car that is still whole; a van needs rage or head start (Rhinbo checks those)
	public bool IsSmashable ()
	{
		return CompareTag("Car") && !Destroyed;
	}

	private void Smash (Vector3 dir)
	{
		Destroyed = true;
		_isDriving = false;
		// the wreck flies on and up, over Rhinbo's head
		_knock = (dir.normalized + Vector3.up) * KnockForce;
	}
}
