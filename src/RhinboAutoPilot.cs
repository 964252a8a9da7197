using UnityEngine;
using System.Collections;

public class RhinboAutoPilot : MonoBehaviour
{
	public static RhinboAutoPilot current;

	public GameObject[] RunSensors;
	public GameObject[] JumpSensors;
	public GameObject[] DodgeSensors;
	public GameObject[] SlideSensors;
	public Direction[] Navigation;

	private RhinboSensor[] _runSensors = new RhinboSensor[3];
	private RhinboSensor[] _jumpSensors = new RhinboSensor[3];
	private RhinboSensor[] _slideSensors = new RhinboSensor[3];
	private RhinboSensor[] _dodgeSensors = new RhinboSensor[2];

	private int _navigationIndex = 0;
	
	private int dodgeTimeOut = 0;
	private int slideTimeOut = 0;
	private int rampTimeOut = 0;


	// =======================================================================
	public	bool	IsActive	= false;
	public	float	HumanError;


	// =======================================================================
	private void Awake ()
	{
		current = this;
	}

	// =======================================================================
	private void Start ()
	{
		// get DodgeSensors
		for (int i=0;i<2;i++)
		{
			_dodgeSensors[i] = DodgeSensors[i].GetComponent<RhinboSensor>();
		}
		for (int i=0;i<3;i++)
		{
			_runSensors[i]   = RunSensors[i].GetComponent<RhinboSensor>();
			_jumpSensors[i]  = JumpSensors[i].GetComponent<RhinboSensor>();
			_slideSensors[i] = SlideSensors[i].GetComponent<RhinboSensor>();
		}
	}

	// =======================================================================
	private void Update ()
	{
		if ( !IsActive )
			return;

		// ---------------------------------------

		if ( dodgeTimeOut > 0 ) dodgeTimeOut--;
		if ( slideTimeOut > 0 ) slideTimeOut--;
		if ( rampTimeOut > 0 ) rampTimeOut--;

		// turn behaviours:
		if ( Rhinbo.current._allowTurn )
		{
			// get name:
			string direction = string.Empty;
			
			if ( Rhinbo.current._junctionName.Contains("S") ) direction+="S";
			if ( Rhinbo.current._junctionName.Contains("L") ) direction+="L";
			if ( Rhinbo.current._junctionName.Contains("R") ) direction+="R";

			string pickedDirection = direction.Substring(Random.Range(0,direction.Length),1);

			if ( Navigation.Length > 0 )
			{
				if ( Navigation[_navigationIndex] == Direction.Right ) 
				{
					Rhinbo.current.TurnRight();
					_navigationIndex++;
				}
				else if ( Navigation[_navigationIndex] == Direction.Left )	
				{
					Rhinbo.current.TurnLeft();
					_navigationIndex++;
				}
				else
				{
					_navigationIndex++;
				}
				
				if ( _navigationIndex >= Navigation.Length )
					_navigationIndex = 0;
			}
			else
			{
				if ( pickedDirection == "R" ) StartCoroutine(_TurnRight());
				if ( pickedDirection == "L" ) StartCoroutine(_TurnLeft());
			}

			// reset:
			Rhinbo.current._allowTurn = false;
		}

		// ---------------------------------------

		// lock on turning time
		if ( Rhinbo.current._isTurning ) return;

		// barrier is in front of us:

		if ( _runSensors[1].IsBlocked()  )
		{

			// if something is blocking the path:
			// -- go left ane go right
			// -- stop
			if ( rampTimeOut > 0 ) return;

			if ( _runSensors[1].isRamp )
			{
				rampTimeOut = 20;
				return;
			}

			// if we need to slide:
			if ( _slideSensors[1].IsBlocked() )
			{
				if ( _runSensors[1].IsCar() && !Rhinbo.current.IsSliding() )
				{
					slideTimeOut = 10;
					StartCoroutine(_DoCharge());
					return;
				}


				// if we are going to collide with a fronty, we are going to try dodging
				// if this is a static object, we are jumping:
				if ( AllowDodgeLeft() )
				{
					//last move timeout, wait until it goes back
					if ( dodgeTimeOut <= 0 )
					{
						dodgeTimeOut = 10;
						StartCoroutine(_DodgeLeft());
					}
				}
				else if ( AllowDodgeRight() )
				{
					//last move timeout, wait until it goes back
					if ( dodgeTimeOut <= 0 )
					{
						dodgeTimeOut = 10;
						StartCoroutine(_DodgeRight());
					}
				}
				else if ( !_jumpSensors[1].IsBlocked() )
				{
					StartCoroutine(_DoJump());
				}
			}
			else
			{
				// if we could slide:
				if ( slideTimeOut <= 0 )
				{
					slideTimeOut = 10;
					StartCoroutine(_DoSlide());
				}
			}

		}
		// do we have a path ahead, if yes then we should pickup the maximum number of coins,
		// and let Rhinbo sensor decide what to do:
		else if ( _runSensors[1].GetCoins() == 0 )
		{
			// no coins ahead - a good opportunity to switch the line
			// What is the score in each line:
			if ( !_runSensors[0].IsBlocked() && _runSensors[0].GetCoins() > 0  )
			{
				// do dodgeLeft logic
				if ( dodgeTimeOut <= 0 )
				{
					dodgeTimeOut = 10;
					StartCoroutine(_DodgeLeft());
				}
			}
			else if ( !_runSensors[2].IsBlocked() && _runSensors[2].GetCoins() > 0 )
			{
				// do dodgeRight logic
				if ( dodgeTimeOut <= 0 )
				{
					dodgeTimeOut = 10;
					StartCoroutine(_DodgeRight());
				}
			}
		}
	}

	/// <summary>
	/// Determins if we can dodge left
	/// --- lateral sensor 
	/// --- slide is blocked on the lane left to ours
	/// dodge sensor - if there is something in the path on the left
	/// </summary>
	/// <returns>true, can dodge left</returns>
	private bool AllowDodgeLeft ()
	{
		// where are we?

		if ( Rhinbo.current.GetCurrentLane() < 0  ) return false;
		
		// lateral sensor - is there blocked:
		// is up slide blocked?
		if ( !_runSensors[0].IsBlocked() || !_slideSensors[0].IsBlocked() )
		{
			// dodge sensors blocker?
			if ( !_dodgeSensors[0].IsBlocked() )
			{
				// free to go:
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Determins if we can dodge right
	/// --- lateral sensor 
	/// --- slide is blocked on the lane roght to ours
	/// dodge sensor - if there is something in the path on the right
	/// </summary>
	/// <returns>true, can dodge right</returns>
	private bool AllowDodgeRight ()
	{
		// where are we?
		if ( Rhinbo.current.GetCurrentLane() > 0  ) return false;
		
		// lateral sensor - is there blocked:
		// is up slide blocked?
		if ( !_runSensors[2].IsBlocked() || !_slideSensors[2].IsBlocked()  )
		{
			// dodge sensors blocker?
			if ( !_dodgeSensors[1].IsBlocked() )
			{
				// free to go:
				return true;
			}
		}
		
		return false;
	}



	// ====================================================
	#region ACTIONS

	IEnumerator _DodgeLeft ()
	{
		yield return new WaitForSeconds(HumanError);
		Rhinbo.current.DodgeLeft();
		yield return null;
	}

	IEnumerator _DodgeRight ()
	{
		yield return new WaitForSeconds(HumanError);
		Rhinbo.current.DodgeRight();
		yield return null;
	}
	
	IEnumerator _DoSlide ()
	{
		yield return new WaitForSeconds(HumanError);
		Rhinbo.current.DoSlide();
		yield return null;
	}

	IEnumerator _DoJump ()
	{
		yield return new WaitForSeconds(HumanError);
		Rhinbo.current.DoJump();
		yield return null;
	}

	IEnumerator _DoCharge ()
	{
		yield return new WaitForSeconds(HumanError);
		Rhinbo.current.DoCharge();
		yield return null;
	}
	
	
	
	IEnumerator _TurnLeft ()
	{
		yield return new WaitForSeconds(HumanError);
		Rhinbo.current.TurnLeft();
		yield return null;
	}
	
	IEnumerator _TurnRight ()
	{
		yield return new WaitForSeconds(HumanError);
		Rhinbo.current.TurnRight();
		yield return null;
	}
	#endregion


	// =======================================================================
	public enum Direction
	{
		Stright,
		Left,
		Right
	}
}
