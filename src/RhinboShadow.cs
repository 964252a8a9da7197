using UnityEngine;

public class RhinboShadow : MonoBehaviour
{
	private Transform _myTransform;

	private void Awake ()
	{
		_myTransform = transform;
	}
	
	private void FixedUpdate ()
	{
		Vector3 pos = Rhinbo.current.myTransform.position;

		// jumping - put it outside of the camera view:
		if ( Rhinbo.current.IsJumping() )
		{
			pos.y = 10000f;
		}
		else
		{
			// clamp the tracking to the lane:
			pos.y = Mathf.Clamp(Mathf.Round(Rhinbo.current.myTransform.position.y),0f,7f);

			if ( Mathf.Abs(pos.y)-0.5f < 0f ) {	pos.y = 0.1f; }	
					else if ( Mathf.Abs(pos.y)+0.5f > 6f ) { pos.y = 6.1f; }
					else pos.y = 10000f;
		}

		_myTransform.position = pos;
	}
}
