/*
 * Spins the object it is attached to about the Y axis at 50 degrees per second.
 */
using UnityEngine;

public class MeWindowCharacter : MonoBehaviour {

	private Transform myTransform;


	void Awake(){
		myTransform=transform;




	}
	void Update(){
		myTransform.Rotate(0,Time.deltaTime * 50,0);
	}

}
