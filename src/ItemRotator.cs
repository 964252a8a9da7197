/*
 * Spins an object, or its parent, around the Y axis at 100 degrees per second while it is enabled
 * and visible. When MoveUpDown is set it also bounces the parent under simple gravity. One
 * coroutine does the work: it starts on enable or on becoming visible and stops on disable or on
 * becoming invisible.
 */
using UnityEngine;
using System.Collections;

public class ItemRotator : MonoBehaviour
{
	private	Transform _myTransform;
	private	Transform _parentTransform;

	public bool MoveUpDown 		= false;
	private float velocity 		= 0f;
	private float defaultYPosition;

	public bool RotateParent 	= false;

	private float gravity 		= -9.8f;
	
	private void Awake ()
	{
		_myTransform 	= transform;
		_parentTransform = _myTransform.parent;
	}
	
	private void OnBecameVisible ()
	{
		StopAllCoroutines();
		StartCoroutine(RotateAround());
	}
	
	private void OnBecameInvisible ()
	{
		StopAllCoroutines();
	}
	
	private void OnEnable ()
	{
		StopAllCoroutines();
		StartCoroutine(RotateAround());

		if ( MoveUpDown && _parentTransform )
		{
			// The bounce floor is the parent's height at enable time. The parent is pushed back up
			// whenever it drops below that height.
			defaultYPosition = _parentTransform.position.y;
		}
	}

	private void OnDisable ()
	{
		StopAllCoroutines();
	}
	
	IEnumerator RotateAround ()
	{
		while(true)
		{
			if ( RotateParent )
			{
				if ( _parentTransform )
				{
					_parentTransform.Rotate(new Vector3(0,Time.deltaTime*100.0f,0));
				}
			}
			else
			{
				_myTransform.Rotate(new Vector3(0,Time.deltaTime*100.0f,0));
			}

			if ( MoveUpDown )
			{
				// Each frame gravity lowers the velocity. After a relaunch at 6, the parent rises
				// about 6²/(2·9.8) ≈ 1.84 units above the floor before it falls again.
				velocity += gravity * Time.deltaTime;
				_parentTransform.position += Vector3.up * velocity * Time.deltaTime;
				
				if ( _parentTransform.position.y < defaultYPosition )
				{
					velocity = 6f;
				}
			}

			yield return null;
		}
	}
}
