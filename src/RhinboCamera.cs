/*
 * Places the camera behind the target by offset.z and either holds its height or eases it toward
 * the target's height plus the camera's starting height. Each LateUpdate ends by aiming the camera
 * at the target's x and z, offset.y below the camera's height. Shake and ShakeSide set _isShaking
 * and run short coroutines. While that flag is set, LateUpdate stops moving the camera and lets
 * the coroutine move it, but still aims it.
 */
using UnityEngine;
using System.Collections;

public class RhinboCamera : MonoBehaviour
{
	public  static	RhinboCamera current;

	private Transform myTransform;

	public Transform target;
	public Vector3 offset = new Vector3(0f, 7.5f, 0f);
	
	public float MaxCameraYPosition = 17f;
	public float CameraPanLimit = 3f;

	private float _cameraYPosition;
	private bool  _isShaking = false;

	private Animator _anim;
	
	private void Awake ()
	{
		current      = this;
		myTransform  = transform;
		_anim		 = GetComponent<Animator>();
	}
	
	private void Start ()
	{
		_anim.enabled = false;
		// The starting height is captured once and later added to the target's y, so it acts as a
		// fixed lift above the player.
		_cameraYPosition = myTransform.position.y;
	}

	private void LateUpdate ()
	{
		if ( Rhinbo.current == null ) return;

		Vector3 _pos = target.position - target.forward*offset.z;

		if ( !Rhinbo.current.CameraFollow() )
		{
			_pos.y = myTransform.position.y;
		}
		else
		{
			// we are jumping or inair flying with magnet?
			_pos.y = Mathf.Lerp(myTransform.position.y,target.position.y+_cameraYPosition,
			                                        Time.deltaTime*10f);
		}

		if ( _isShaking )
		{
			_pos.y = myTransform.position.y;
		}
		else
		{
			myTransform.position = _pos;
		}

		myTransform.LookAt(new Vector3(target.position.x,_pos.y-offset.y,target.position.z));
	}

	public void Shake ()
	{
		_isShaking = true;
		StartCoroutine(_Shake());
	}
	
	IEnumerator _Shake ()
	{
		float elapsed = 0.0f;

		float magnitude = 0.25f;
		float duration  = 0.2f;
		
		Vector3 originalCamPos = myTransform.position;
		
		// The shake ends early when the screen leaves Game, so the reset below still runs.
		while (elapsed < duration && UIManager.current.GameScreen == UIManager.GameScreens.Game)
		{
			
			elapsed += Time.deltaTime;          
			
			float percentComplete = elapsed / duration;         
			// The damper stays at 1 for the first 75% of the duration and then drops linearly to
			// 0. For example, at 87.5% it is 1 − (3.5 − 3) = 0.5.
			float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
			
			// map value to [-1, 1]
			float y = Random.value * 2.0f - 1.0f;
			y *= magnitude * damper;

			myTransform.position +=  new Vector3(0,y,0);
			
			yield return null;
		}
		
		// Only the height is reset to where the shake began. x and z keep whatever the camera had.
		myTransform.position = new Vector3(myTransform.position.x,originalCamPos.y,myTransform.position.z);
		_isShaking = false;
		yield return null;
	}
	
	public void ShakeSide ()
	{
		_isShaking = true;
		StartCoroutine(_ShakeSide());
	}
	
	IEnumerator _ShakeSide ()
	{
		float elapsed = 0.0f;

		float magnitude = 0.25f;
		float duration  = 0.2f;
		
		while (elapsed < duration && UIManager.current.GameScreen == UIManager.GameScreens.Game)
		{
			
			elapsed += Time.deltaTime;          
			
			float percentComplete = elapsed / duration;         
			float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
			
			// map value to [-1, 1]
			float y = Random.value * 2.0f - 1.0f;
			y *= magnitude * damper;

			Vector3 pos = target.position - target.forward*offset.z;
			pos.y = Mathf.Lerp(myTransform.position.y,target.position.y+_cameraYPosition,
			                                        Time.deltaTime*10f);


			// The side shake keeps following the target and adds the same random amount to x and
			// z.
			myTransform.position = pos + new Vector3(y,0,y);
			
			yield return null;
		}
		
		myTransform.position = new Vector3(myTransform.position.x,myTransform.position.y,myTransform.position.z);
		_isShaking = false;
		yield return null;
	}
}
