/*
 * Counts what is inside a trigger volume: obstacles tagged Wall, Car, BigCar or Van, cars alone,
 * and coins. It also raises flags for ramps, ground, turns and, by collider name, slide and jump
 * barriers. Enter adds to each count and exit takes it away. Obstacle objects are also kept in a
 * list, which IsBlocked scans. RhinboAutoPilot reads IsBlocked, IsCar, GetCoins and isRamp to
 * choose between dodging, sliding, jumping and charging.
 */
using UnityEngine;
using System.Collections.Generic;

public class RhinboSensor : MonoBehaviour
{
	/// <summary>
	/// This is the number of obstacle enters minus exits. IsCar compares _carCount with it.
	/// </summary>
	public	int		_counter		= 0;
	private	int		_carCount		= 0;
	private int		_coinsCount		= 0;

	public	bool	isSlideBarier	= false;
	public	bool	isJumpBarier	= false;
	public	bool  	isRamp			= false;
	private	bool	isOnGround		= false;
	public	bool 	isJunction		= false;
	
	public List<GameObject> colliders = new List<GameObject>();
	
	void OnTriggerEnter (Collider collider)
	{
		if ( collider.tag == "Wall" ||
			 collider.tag == "Car" ||
			 collider.tag == "BigCar" ||
			 collider.tag == "Van" )
		{
			_counter++;
			colliders.Add(collider.gameObject);
		}
		
		if ( collider.tag == "Car" ) 
		{
			_carCount++;
		}

		if ( collider.tag == "Ramp" ) 
		{
			isRamp = true;
		}
		
		if ( collider.tag == "Coin" ) 
		{
			_coinsCount++;
		}
		
		if ( collider.tag == "Ground" ) 
		{
			isOnGround = true;
		}

		if ( collider.tag == "Turn" ) 
		{
			isJunction = true;
		}

		// Name checks use Contains, so any collider whose name includes these words sets the flag,
		// whatever its tag.
		if ( collider.name.Contains("Slide barrier") || collider.name.Contains("Road Block Slide") ) 
		{
			isSlideBarier = true;
		}

		if ( collider.name.Contains("Jump barrier") ) 
		{
			isJumpBarier = true;
		}
	}
	
	void OnTriggerExit (Collider collider)
	{
		if ( collider.tag == "Wall" ||
			 collider.tag == "Car" ||
			 collider.tag == "BigCar" ||
			 collider.tag == "Van" )
		{
			_counter--;

			int removeInstanceId = collider.gameObject.GetInstanceID();

			for ( int i=0;i<colliders.Count;i++)
			{
				// Inactive entries are dropped, and i steps back so the element that moves into
				// slot i is still checked.
				if ( colliders[i].activeSelf )
				{
					if ( colliders[i].GetInstanceID() == removeInstanceId )
					{
						colliders.RemoveAt(i);
					}
				}
				else
				{
					colliders.RemoveAt(i);
					i--;
				}
			}
		}
		
		if ( collider.tag == "Car" ) 
		{
			_carCount--;
		}

		if ( collider.tag == "Coin" ) 
		{
			_coinsCount--;
		}
		
		if ( collider.tag == "Ramp" ) 
		{
			isRamp = false;
		}
		
		if ( collider.tag == "Ground" ) 
		{
			isOnGround = false;
		}
		
		if ( collider.tag == "Turn" ) 
		{
			isJunction = false;
		}

		if ( collider.name.Contains("Slide barrier") || collider.name.Contains("Road Block Slide") ) 
		{
			isSlideBarier = false;
		}
		
		if ( collider.name.Contains("Jump barrier") ) 
		{
			isJumpBarier = false;
		}
	}

	public  bool 	IsOnGround		()	{ return isOnGround;	}
	public bool IsBlocked ()
	{
		// Only active obstacles count. The method returns on the first one found, so entries after
		// it are not pruned on that call.
		for ( int i=0;i<colliders.Count;i++)
		{
			string tag = colliders[i].tag;

			// check only active objects:
			if ( colliders[i].activeSelf )
			{
				if ( tag == "Wall" ||
					 tag == "Car" ||
					 tag == "BigCar" ||
					 tag == "Van" )
				{
					return true;
				}

			}
			else
			{
				// probably disabled object:
				colliders.RemoveAt(i);
				i--;
			}
		}

		return false;
	}

	public bool IsCar			() 
	{ 
		// Every counted obstacle must be a car: 2 cars with nothing else gives true, while 1 car
		// and 1 wall gives false.
		if ( _carCount > 0 &&
		    _carCount == _counter )
		return true;
		return false;
	}
	public int  GetCoins		() { return _coinsCount; }
}
