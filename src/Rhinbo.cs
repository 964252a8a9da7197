/*
 * Controls the player character in a lane-based runner. Update applies decaying forces, runs the
 * invisibility and rage timers that flash the body tint, reads keyboard and swipe input, adds up
 * distance along the current heading, pulls the body toward its lane and moves the
 * CharacterController under gravity. Collision and trigger callbacks sort contacts by tag: they
 * kill the player, smash cars, collect coins and pickups, open junction turns and ask GameManager
 * to spawn track pieces. Turns, dodges, slides, charges and death run as coroutines that share
 * flags such as _isTurning, _isDodging and _isSliding. StartRun must set _isRunning before
 * movement and most actions work.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Linq;

public class Rhinbo : MonoBehaviour
{

	/// <summary>
	/// Static handle set in Awake so other scripts can reach the single active player without a
	/// lookup.
	/// </summary>
	public static Rhinbo current;
	#region Private Properties

	private CharacterController _characterController;
	/// <summary>
	/// Standing capsule height and center, cached in Awake so _doSlide can restore them after
	/// shrinking the controller.
	/// </summary>
	private float _standingHeight;
	private Vector3 _standingCenter;
	private Animator _animator;
	#endregion

	#region Public Properties
	public Transform myTransform;
	public SkinnedMeshRenderer RhinboBody;
	public SkinnedMeshRenderer RhinboJacket;
	public float Distance;
	public float TrackDistance;
	public float speed = 6.0f;
	public float SpeedCap = 2.0f;
	public float Acceleration = 0.003f;
	public float RageModeSpeed = 100f;
	private Vector3 _lastPosition = Vector3.zero;
	public float jump = 20.0f;
	public float lane = 3.0f;
	public int RageDuration = 10;
	public int RageTrigger = 5;
	private float _mass = 3.0f; // defines the character mass
	/// <summary>
	/// Knockback velocity added by AddImpact; Update applies it each frame and lerps it toward
	/// zero.
	/// </summary>
	private Vector3 _impact = Vector3.zero;
	private bool _isDead = false;
	private bool _isRunning = false;
	private bool _isSaveMeRunning = false;
	private bool _isDodging;
	private bool _isJumping;
	private bool _highJump;
	private bool _highLand;
	private float _lastJumpTime;
	private float _lastTurnTime;
	public string _junctionName = string.Empty;
	public Vector3 _junctionRotation = Vector3.zero;
	private bool _isSliding = false;
	private bool _isCharging = false;
	public bool _isTurning = false;
	public bool _allowTurn;
	private float _forwardAmount;
	private Vector3 _move = Vector3.zero;
	public float gravity = 43;
	/// <summary>
	/// Lane index relative to the ground piece's center; the dodge methods keep it between -1 and
	/// 1, and Update converts it to a world offset of lane units.
	/// </summary>
	private int _currentLane = 0;
	/// <summary>
	/// Bounds center of the last Ground collider touched; Vector3.zero means "unknown", and lane
	/// steering is skipped until a Ground hit sets it again.
	/// </summary>
	private Vector3 _ground = Vector3.zero;
	private Vector3 _lineChangeForce = Vector3.zero;
	private Vector3 _turnColliderPosition = Vector3.zero;
	private bool _allowSwipe = true;
	private bool _shouldFixLane;
	private bool _headStart;
	/// <summary>
	/// Seconds of invisibility left; any value above zero makes IsInvisible true, and the same
	/// timer drives the tint blinking.
	/// </summary>
	private float _invisibleModeTime = 0;
	/// <summary>
	/// Time of the last sideways input that became a dodge, so a swipe made just before a junction
	/// trigger can still count as a turn.
	/// </summary>
	private float _lastSwipeTime = 0;
	private SwipeDirections lastSwipe = SwipeDirections.NONE;
	private string _lastColliderTag =  string.Empty;
	public GameObject SlideEffect;
	public GameObject JumpLandEffect;
	public GameObject DeathEffect;
	public GameObject GroundPoundEffect;
	public GameObject GroundRockHitEffect;
	public GameObject SmashEffect;
	public GameObject ChargeEffect;
	public GameObject RageModeEffect;
	public GameObject[] RageModeObstacleHitEffects;
	public RhinboSensor[] Sensors;
	private bool _followCamera = true;
	public string KilledByCollider = string.Empty;
	enum SwipeDirections
	{
		Left = 0,
		Right = 1,
		NONE = 2
	}
	private bool isOnVehicleRoof;
	public GameObject Magnet;
	public float RageModeActiveTime;
    #endregion
    /// <summary>
    /// Current value of the animator "Turn" float during a dodge; the dodge coroutines ramp it up,
    /// then Update eases it back to zero.
    /// </summary>
    private float _dodgeTurnAmount;
    private bool _stopDodgeTurn;
    /// <summary>
    /// Blink phase from 0 to 1 used for the green and blue channels of the tint;
    /// _rageModeTintDirection is +1 or -1 and flips at each end.
    /// </summary>
    private float _rageModeTintAmount = 1f;
    private float _rageModeTintDirection = -1f;
    void Awake() {
		current = this;

		myTransform = transform;
		// Caps the frame rate at 60; the per-frame coroutines (dodge ramp, 9-step turn) therefore
		// take a fixed number of frames rather than a fixed time.
		Application.targetFrameRate = 60;

		//Cacheing
		_characterController = GetComponent<CharacterController>();
		_standingHeight = _characterController.height;
		_standingCenter = _characterController.center;
		_animator = GetComponent<Animator>();

		_lastPosition = myTransform.position;

	}
   
    public bool IsInvisible() {
		if (_invisibleModeTime > 0) {
			return true;
		}

		return false;
	}
   
    /// <summary>
    /// Revives the player after a death. The run needs a next track piece, so if none exists one is
    /// spawned, and its spawn tag is chosen by the first of the letters S, L or R found in the
    /// current track's name. The player is then placed one unit up and 495 units back along that
    /// piece's forward axis, given its rotation, put back in lane 0, granted 3 seconds of
    /// invisibility and sent into a jump.
    /// </summary>
    public void SaveDeath() {
		GameObject lastSpawnedTrack = GameManager.current.GetCurrentTrack();


		if (GameManager.current.GetNextSpawnedTrack() == null) {
			if (lastSpawnedTrack.name.Contains("S")) {
				GameManager.current.SpawnTrack(lastSpawnedTrack, "S-Spawn");
			} else if (lastSpawnedTrack.name.Contains("L")) {
				GameManager.current.SpawnTrack(lastSpawnedTrack, "L-Spawn");
			} else if (lastSpawnedTrack.name.Contains("R")) {
				GameManager.current.SpawnTrack(lastSpawnedTrack, "R-Spawn");
			}
		}
		GameObject _nextSpawn = GameManager.current.GetNextSpawnedTrack();
		_currentLane = 0;
		// Clearing _ground stops lane steering from pulling toward the old track until a new
		// Ground contact arrives.
		_ground = Vector3.zero;

		myTransform.position = _nextSpawn.transform.position + Vector3.up + _nextSpawn.transform.forward
		                       * -495;
		myTransform.localRotation = _nextSpawn.transform.localRotation;

		// Places the first two obstacle-hit effects 6 and 3 units ahead (forward * (2 - i) * 3)
		// and 3 units up, and parents them to the player so they travel with it.
		for (int i = 0; i < 2; i++) {
			RageModeObstacleHitEffects[i].transform.position = myTransform.position
			                                                   + myTransform.forward * (2 - i)
			                                                   * 3 + myTransform.up * 3;
			RageModeObstacleHitEffects[i].transform.parent = myTransform;
			RageModeObstacleHitEffects[i].SetActive(true);

		}

		// Resetting _lastPosition keeps the teleport from being counted as distance on the next
		// frame.
		_lastPosition = myTransform.position;


		_isDead = false;
		_isRunning = true;
		_invisibleModeTime = 3f;
		DoJump();

	}
	// Update is called once per frame
	void Update()
	{
		// Knockback is only applied above 0.2 magnitude; with the 5/second lerp, a 200-force
		// impact on mass 3 (about 66.7) fades out in roughly a second.
		if (_impact.magnitude > 0.2F) {
			_characterController.Move(_impact * Time.deltaTime);
		}
		_impact = Vector3.Lerp(_impact, Vector3.zero, 5 * Time.deltaTime);


		if (!_isDead) {
			// The tint oscillates at 3 units per second. Once both timers are under 3 seconds, 15
			// more are added, giving 18 per second. A tint of 1 gives a white color and 0 gives
			// pure red.
			if (IsInvisible() || IsRageMode()) {
				_rageModeTintAmount += Time.deltaTime * _rageModeTintDirection * 3f;
				if (RageModeActiveTime < 3f && _invisibleModeTime < 3f) {
					_rageModeTintAmount += Time.deltaTime * _rageModeTintDirection * 15f;
				}
				if (_rageModeTintAmount < 0) {
					_rageModeTintAmount = 0;
					_rageModeTintDirection = 1;
				} else if (_rageModeTintAmount > 1) {
					_rageModeTintAmount = 1;
					_rageModeTintDirection = -1;
				}
				// Invisibility takes priority. Because the next branch is an else-if, rage time
				// only counts down while the player is not invisible.
				if (IsInvisible()) {
					//On headstart
					_invisibleModeTime -= Time.deltaTime;
					if (_invisibleModeTime <= 0f) {
						_invisibleModeTime = 0f;
						_rageModeTintAmount = 1f;
						_rageModeTintDirection = -1;
					}
					float tintAmount = _rageModeTintAmount;
					// In the last 3 seconds, the smooth fade becomes a hard blink between 0.2 and
					// 1 as the phase crosses 0.5.
					if (_invisibleModeTime < 3f) {
						if (_rageModeTintAmount < 0.5f) {
							tintAmount = 0.2f;
						} else {
							tintAmount = 1.0f;
						}
				
					}
					Color barColor = Color.red;
					barColor.g = tintAmount;
					barColor.b = tintAmount;

					RhinboBody.material.SetColor("_TintColor", barColor);
					RhinboJacket.material.SetColor("_TintColor", barColor);


				} else if (IsRageMode()) {
					RageModeActiveTime -= Time.deltaTime;
					if (RageModeActiveTime <= 0f) {
						RageModeActiveTime = 0f;
						_rageModeTintAmount = 1f;
						_rageModeTintDirection = -1;
						// StopRageMode resets the material tint to white and plays the rage sound
						// off.
						StopRageMode();
					}
					float tintAmount = _rageModeTintAmount;
					if (RageModeActiveTime < 3f) {
						if (_rageModeTintAmount < 0.5f) {
							tintAmount = 0.2f;
						} else {
							tintAmount = 1.0f;
						}
					
					}
					Color barColor = Color.red;
					barColor.g = tintAmount;
					barColor.b = tintAmount;

					RhinboBody.material.SetColor("_TintColor", barColor);
					RhinboJacket.material.SetColor("_TintColor", barColor);
				}
			}
			if (_lineChangeForce.magnitude > 0.2F) {
				_characterController.Move(_lineChangeForce * Time.deltaTime);
			}
			_lineChangeForce = Vector3.Lerp(_lineChangeForce, Vector3.zero, 5 * Time.deltaTime);
			Vector3 _p = myTransform.position;
			// Falling below y = -10 counts as death by falling and ends the game right away
			// through the UI.
			if (_p.y < -10) {
				_isDead = true;
				_isRunning = false;
				UIManager.current.OnGameOver();
			}
		}


		bool _shouldJump = false;
		// Input and acceleration are locked for the first 10 units of distance and whenever the
		// autopilot drives.
		if (Distance > 10) {
			_shouldJump = true;
		}
		if (RhinboAutoPilot.current.IsActive) {
			_shouldJump = false;
		}

		if (_isRunning && _shouldJump) {
			if (!_headStart) {
				if (UIManager.current.GameScreen == UIManager.GameScreens.Game) {
					// Speed grows by Acceleration per second up to SpeedCap. Gravity and jump
					// speed follow it so a jump always peaks near 5 units (v = sqrt(2 * g * 5)).
					// For example, speed 30 gives gravity 57, jump about 23.9 and animator speed
					// 1.
					if (speed < SpeedCap) {
						speed += Time.deltaTime * Acceleration;
						gravity = speed * 1.9f;
						jump = Mathf.Sqrt((gravity) * 2 * 5);
						_animator.speed = speed / 30f;
					}
				}
			}

			// A horizontal arrow turns when a junction trigger has set _allowTurn; otherwise it
			// dodges a lane and records the swipe for buffered turning.
			if (Input.GetKeyDown(KeyCode.RightArrow) && _allowTurn) {
				_allowTurn = false;
				TurnRight();
			} else if (Input.GetKeyDown(KeyCode.RightArrow) && !_allowTurn) {
				_lastSwipeTime = Time.time;
				lastSwipe = SwipeDirections.Right;
				DodgeRight();
			}
			if (Input.GetKeyDown(KeyCode.LeftArrow) && _allowTurn) {
				_allowTurn = false;
				TurnLeft();
			} else if (Input.GetKeyDown(KeyCode.LeftArrow) && !_allowTurn) {
				_lastSwipeTime = Time.time;
				lastSwipe = SwipeDirections.Left;
				DodgeLeft();
			}
			if (Input.GetKeyDown(KeyCode.A)) {
				DoCharge();
			}

		}

		#region Jump

		if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.Space)) {
			if (_isRunning && _shouldJump) {
				DoJump();//Jump
			}
			
		}

		// The 0.1 s delay keeps the frame the jump starts, while the controller may still report
		// grounded, from counting as a landing.
		if (_lastJumpTime > 0 && _isJumping && _lastJumpTime < Time.time - 0.1f && _characterController.isGrounded) {
			_isJumping = false;
			_lastJumpTime = -1;
			JumpLandEffect.SetActive(true);
			// A ground pound needs all of these: falling at least 2 units per second, a jump
			// started above y = 4, landing below y = 1, and a mid-air slide input (_highLand).
			// Then every Car or Van with a rigidbody within 70 units is thrown forward.
			if (_move.y <= -2f && _highJump && myTransform.position.y < 1f && _highLand) {
				bool smashed = false;
				Collider[] colliders = Physics.OverlapSphere(myTransform.position, 70);
				for (int i = 0; i < colliders.Length; i++) {
					if (colliders[i].attachedRigidbody) {
						if (colliders[i].tag == "Car" || colliders[i].tag == "Van") {
							smashed = true;
							colliders[i].GetComponent<CarMove>()
							            .OnBigJump(myTransform.forward);
							GameObject smashEffect = PoolManager.current.GetHighJumpCarSmashEffect();
							if (smashEffect != null) {
								smashEffect.transform.position = colliders[i].transform.position
								                                 + myTransform.forward;
								smashEffect.SetActive(true);
							}
							GameObject _smokeTrail = PoolManager.current.GetSmokeTrail();
							if (_smokeTrail != null) {
								_smokeTrail.transform.position = colliders[i].transform.position;
								_smokeTrail.transform.parent = colliders[i].transform;
								_smokeTrail.SetActive(true);
								// The smoke trail rides on the smashed vehicle and is detached and
								// hidden after 10 + 2 seconds by _DisableEffect.
								DisableEffect(_smokeTrail, 10);
							}

							MissionManager.current.OnGroundPound(colliders[i].tag);
							UIManager.current.OnCarSmash(colliders[i].tag);
						}
					}
				}
				if (smashed) {
					GroundPoundEffect.SetActive(true);
					SoundManager.current.PlayHighJumpLandSuccess();
					// Landing a smash slows time to 0.2 for 0.3 scaled seconds, unless a head
					// start is active.
					SlowMotion(0.3f);
					RhinboCamera.current.ShakeSide();
				} else {
					SoundManager.current.PlayHighJumpLand();
				}

			} else {
				// _lastColliderTag holds the tag of the most recent contact, which picks the
				// landing sound surface.
				if (_lastColliderTag == "VehicleRoof" || _lastColliderTag == "Ramp") {
					SoundManager.current.PlayJumpLandOnVehicles();
				} else {
					SoundManager.current.PlayJumpLandOnRoad();
				}
			}

		}

		if (Input.GetKeyDown(KeyCode.DownArrow) && _shouldJump) {
			DoSlide();
		}
		#endregion

		#region Mobile Inputs

		// Only one finger is tracked (swipeID). A swipe fires once it moves past a thirtieth of
		// the screen width (36 px on a 1080-wide screen), and the larger axis of the movement
		// decides between a side input and jump/slide.
		if (Input.touchCount > 0 && _shouldJump) {
			foreach (Touch touch in Input.touches) {

				if (touch.phase == TouchPhase.Began && swipeID == -1) {
					swipeID = touch.fingerId;
					startPos = touch.position;
				} else if (touch.fingerId == swipeID) {
					Vector2 delta = touch.position - startPos;
					if (touch.phase == TouchPhase.Moved && delta.magnitude > Screen.width / 30f) {
						swipeID = -1;
						if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) {
							if (delta.x > 0) {

								if (_allowTurn) {
									TurnRight();
								} else {
									_lastSwipeTime = Time.time;
									lastSwipe = SwipeDirections.Right;
									DodgeRight();
								}

							} else if (_allowTurn) {

								TurnLeft();

							} else {
								_lastSwipeTime = Time.time;
								lastSwipe = SwipeDirections.Left;
								DodgeLeft();
							}

						} else {


							if (delta.y > 0) {
								if (_isRunning) {						
									DoJump();
								}

							} else {
								if (_isRunning) {							
									DoSlide();
								}
							}

						}
						// Leaving the loop after a swipe ignores other touches this frame so one
						// gesture yields one action.
						break;
					}

				}

				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
					swipeID = -1;
					break;
				}
			}
		}

		#endregion
		float _distMoved = 0;

		// Distance is measured along whichever world axis the player faces. Each frame adds the
		// absolute change in that coordinate, and after death it is subtracted, so knockback does
		// not add to the score.
		if (Mathf.Abs(myTransform.forward.x) > 0.5f) {
			_distMoved = Mathf.Abs(myTransform.position.x - _lastPosition.x);
			if (_isDead)
				_distMoved = -_distMoved;
			Distance += _distMoved;
			TrackDistance += _distMoved;

		} else if (Mathf.Abs(myTransform.forward.z) > 0.5f) {
			_distMoved = Mathf.Abs(myTransform.position.z - _lastPosition.z);
			if (_isDead)
				_distMoved = -_distMoved;
			Distance += _distMoved;
			TrackDistance += _distMoved;
		}




		_lastPosition = myTransform.position;

		// Lerp rate toward the lane position scales with speed; at speed 6 it is 1.68 per second.
		float _lerpSpeed = speed * 7.0f / 25.0f;

		if (_isRunning && !_isDead) {
			if (Mathf.Abs(myTransform.forward.x) > 0.5f) {
				_move.x = myTransform.forward.x;
				_move.z = 0;
				// The lane offset sign depends on heading so lane +1 is always to the player's
				// right. Facing +x with lane 1 and lane width 3, the target z is _ground.z - 3;
				// facing -x it is _ground.z + 3.
				float _sideMoveAmount = _currentLane;
				if (myTransform.forward.x < 0)
					_sideMoveAmount = -_currentLane;

				if (_ground != Vector3.zero) {
					myTransform.position = Vector3.Lerp(myTransform.position,
					                                    new Vector3(myTransform.position.x, myTransform.position.y,
			                               _ground.z - lane * _sideMoveAmount), Time.deltaTime * _lerpSpeed);

					// A dodge ends when the body is within 0.2 units of the lane target. Until
					// then, after the ramp coroutine finishes, the Turn parameter is eased back
					// toward zero.
					if (_isDodging) {
						float _dodgeD = Vector3.Distance(
							myTransform.position,
							new Vector3(myTransform.position.x,
							            myTransform.position.y,
							            _ground.z - lane * _sideMoveAmount));
						if (_dodgeD < 0.2f) {
							_isDodging = false;
							_animator.SetFloat("Turn", 0);
							_dodgeTurnAmount = 0;
						} else if (Mathf.Abs(_dodgeTurnAmount) > 0 && _stopDodgeTurn) {
							_dodgeTurnAmount = Mathf.Lerp(_dodgeTurnAmount, 0f, 10f * Time.deltaTime);
							_animator.SetFloat("Turn", _dodgeTurnAmount);
						}
					}
				}
			} else if (Mathf.Abs(myTransform.forward.z) > 0.5f) {
				_move.z = myTransform.forward.z;
				_move.x = 0;
				// On the z axis the sign is flipped the other way: facing +z with lane 1, the
				// target x is _ground.x + 3.
				float _sideMoveAmount = _currentLane;
				if (myTransform.forward.z > 0)
					_sideMoveAmount = -_currentLane;

				if (_ground != Vector3.zero) {
					myTransform.position = Vector3.Lerp(myTransform.position,
			                               new Vector3(_ground.x - lane * _sideMoveAmount, myTransform.position.y,
			                               myTransform.position.z), Time.deltaTime * _lerpSpeed);

					if (_isDodging) {
						float _dodgeD = Vector3.Distance(
							myTransform.position,
							new Vector3(_ground.x - lane * _sideMoveAmount,
			                            myTransform.position.y, myTransform.position.z));
						if (_dodgeD < 0.1f) {
							_isDodging = false;
							_animator.SetFloat("Turn", 0);
							_dodgeTurnAmount = 0;
						} else if (Mathf.Abs(_dodgeTurnAmount) > 0 && _stopDodgeTurn) {
							_dodgeTurnAmount = Mathf.Lerp(_dodgeTurnAmount, 0f, 10f * Time.deltaTime);
							_animator.SetFloat("Turn", _dodgeTurnAmount);
						}
					}
				}
			}
		} else {
			_move.x = _move.z = 0;
		}

		// Vertical velocity builds only while airborne; contact callbacks reset it to -2 on ground
		// or roofs so the controller stays pressed down.
		if (!_characterController.isGrounded) {
			_move.y -= gravity * Time.deltaTime;
		}	

		_forwardAmount = Mathf.Abs(_move.z);
		if (_forwardAmount <= 0.5f) {
			_forwardAmount = Mathf.Abs(_move.x);
		}

		// During the turn coroutine horizontal motion is zeroed so the player rotates in place at
		// the junction.
		if (_isTurning) {
			_move.x = 0;
			_move.z = 0;
		}
		// Horizontal components are unit directions scaled by speed, while _move.y is already a
		// velocity, so it is not scaled.
		_characterController.Move(new Vector3(_move.x * speed, _move.y, _move.z * speed) * Time.deltaTime);

		//Feed Animator control values
		UpdateAnimator(_move);
	}

    private void StopRageMode() {
		SoundManager.current.OnRageModeActivation(false);
		Color barColor = Color.white;
		RhinboBody.material.SetColor("_TintColor", barColor);
		RhinboJacket.material.SetColor("_TintColor", barColor);
		RageModeActiveTime = 0;
	}

	/// <summary>
	/// Finger id of the touch being tracked as a swipe; -1 means none.
	/// </summary>
	private int swipeID = -1;
	private Vector2 startPos;
	private float minMovement = 5;
	/// <summary>
	/// Called by the CharacterController for each contact while moving; many hits can arrive per
	/// frame, so each death branch checks _isDead to avoid repeated deaths.
	/// </summary>
	private void OnControllerColliderHit(ControllerColliderHit hit) {
		_lastColliderTag = hit.gameObject.tag;
		if (hit.gameObject.tag == "Wall" || hit.gameObject.tag == "BigCar" || hit.gameObject.tag == "Blockade") {
			if (!_isDead)
				OnWallHit(hit.gameObject);


		}
		// A Van kills like a wall unless it is already destroyed or the player is in rage or
		// invisible, in which case it is smashed like a car.
		if (hit.gameObject.tag == "Van" && !_isDead) {
			CarMove _carMove = hit.gameObject.GetComponent<CarMove>();

			if (_carMove) {
				if (_carMove.Destroyed || IsRageMode() || IsInvisible()) {
					OnCarHit(hit.gameObject);
				} else {
					OnWallHit(hit.gameObject);
				}
			}
		}
		if (hit.gameObject.tag == "Car") {
			if (!_isDead)
				OnCarHit(hit.gameObject);
		}
		// Landing on a roof or ramp keeps downward velocity at -2 (unless save-me running) and
		// turns camera follow back on, which DoJump switched off.
		if (hit.gameObject.tag == "VehicleRoof" || _lastColliderTag == "Ramp") {
			if (!_isSaveMeRunning) {
				_move.y = -2f;
			}

			isOnVehicleRoof = true;
			_followCamera = true;

		}

		if (hit.gameObject.tag == "Ground" && _isRunning) {
			
			if (!_isSaveMeRunning) {
				_move.y = -2f;
			}
			isOnVehicleRoof = false;
			_followCamera = true;
			// The ground piece's bounds center becomes the reference for lane offsets in Update.
			_ground = hit.collider.bounds.center;
			if (_shouldFixLane) {
				Vector3 _forward = myTransform.forward;

				// The lane is rebuilt from the lateral offset only when heading along x: more than
				// 1 unit above the center on z gives lane -1, more than 1 below gives lane 1,
				// otherwise lane 0.
				if (Mathf.Abs(_forward.x) > 0.5f) {
					//Going in X axis
					if (myTransform.position.z - _ground.z > 1) {
						_currentLane = -1;
					} else if (myTransform.position.z - _ground.z < -1) {
						_currentLane = 1;
					} else
						_currentLane = 0;
				}
				_shouldFixLane = false;
			}
			
		}

	}

	/// <summary>
	/// Physics collisions (as opposed to controller hits) repeat the same Car, Van and obstacle
	/// rules so hits reported either way are handled.
	/// </summary>
	private void OnCollisionEnter(Collision hit) {
		_lastColliderTag = hit.gameObject.tag;
		if (hit.gameObject.tag == "Car" && !_isDead) {
			OnCarHit(hit.gameObject);
		}
		if (hit.gameObject.tag == "Van" && !_isDead) {
			CarMove _carMove = hit.gameObject.GetComponent<CarMove>();

			if (_carMove) {
				if (_carMove.Destroyed || IsRageMode() || IsInvisible()) {
					OnCarHit(hit.gameObject);
				} else {
					OnWallHit(hit.gameObject);
				}
			}
		}

		if (hit.gameObject.tag == "Wall" || hit.gameObject.tag == "BigCar" || hit.gameObject.tag == "Blockade") {
			if (!_isDead)
				OnWallHit(hit.gameObject);
		}
	}

	private void DisableEffect(GameObject _effect, float time) {
		StartCoroutine(_DisableEffect(_effect, time));
	}

	/// <summary>
	/// Waits the given seconds plus 2 more, then detaches the pooled effect from whatever it
	/// followed and deactivates it so the pool can reuse it.
	/// </summary>
	private IEnumerator _DisableEffect(GameObject _effect, float time) {
		yield return new WaitForSeconds(time);
		if (!_isRunning)
			yield return null;
		yield return new WaitForSeconds(2f);
		_effect.transform.parent = null;
		_effect.SetActive(false);
		yield return null;
	}

	/// <summary>
	/// In rage or invisibility, Wall and BigCar are smashed: hidden, counted for missions and
	/// shaken on camera. Rage then ends unless invisibility is also running. Blockade is not in
	/// that list, so it falls through to the death path even in those modes.
	/// </summary>
	private void OnWallHit(GameObject hit) {

		if (IsRageMode() || IsInvisible()) {  
			if (hit.tag == "Wall" || hit.tag == "BigCar") {

				for (int i = 0; i < 2; i++) {
					RageModeObstacleHitEffects[i].transform.position = myTransform.position
					                                                   + myTransform.forward * (2 - i)
					                                                   * 3 + myTransform.up * 3;
					RageModeObstacleHitEffects[i].transform.parent = myTransform;
					RageModeObstacleHitEffects[i].SetActive(true);
				}
				RhinboCamera.current.ShakeSide();

				MissionManager.current.OnSmashObstacle(hit.name);
				hit.SetActive(false);
				SoundManager.current.PlayRageModeHitObstacle();
				if (_invisibleModeTime == 0)
					StopRageMode();
				return;
			}

			//else do nothing
		}

		// Records "name:parentName" of the fatal object for later reporting.
		KilledByCollider = hit.name;
		if (hit.transform.parent) {
			KilledByCollider += ":" + hit.transform.parent.name;
		}
		_isDead = true;
		_isRunning = false;
		_animator.SetTrigger("WallHit");
		// Death throws the player backward with force 200 and launches it to half the jump speed
		// before OnDeath runs the delayed effects.
		AddImpact(-myTransform.forward, 200);
		_move.y = jump / 2;

		if (hit.CompareTag("Van")) {
			SoundManager.current.PlayCarHit();
		} else {
			SoundManager.current.PlayObstacleHit();
		}
		OnDeath();
	}

	private void OnCarHit(GameObject hit) {

		bool playerKilled = false;

		// Cars are smashed in rage or invisibility, or while charging into a car whose CarMove
		// reports it smashable; anything else kills unless the car is already destroyed.
		if (IsRageMode() || IsInvisible() || (_isCharging && hit.gameObject.GetComponent<CarMove>().IsSmashable())) {
		
			CarMove _carMove = hit.gameObject.GetComponent<CarMove>();
			if (_carMove) {
				// Mission and UI credit is given only for cars not yet destroyed, so hitting a
				// wreck again does not score twice.
				if (!_carMove.Destroyed) {
					MissionManager.current.OnSmashPoliceCar(hit.tag);
					UIManager.current.OnCarSmash(hit.tag);
				}
			
			
			
				SoundManager.current.PlaySmashCar();
				hit.gameObject.GetComponent<CarMove>().OnHit(myTransform.forward);

				GameObject smashEffect = PoolManager.current.GetSmashEffect();
				if (smashEffect != null) {
					smashEffect.transform.position = hit.transform.position;
					smashEffect.transform.parent = hit.transform;
					smashEffect.SetActive(true);
					DisableEffect(smashEffect, 5);
				}
			
				GameObject _smokeTrail = PoolManager.current.GetSmokeTrail();
				if (_smokeTrail != null) {
					_smokeTrail.transform.position = hit.transform.position;
					_smokeTrail.transform.parent = hit.transform;
					_smokeTrail.SetActive(true);
					DisableEffect(_smokeTrail, 10);
				}
			
			
				SmashEffect.SetActive(true);
			}
			
		} else {
			CarMove _carMove = hit.gameObject.GetComponent<CarMove>();

			if (_carMove) {
				if (_carMove.Destroyed) {
					SoundManager.current.PlaySmashCar();
					hit.gameObject.GetComponent<CarMove>().OnHit(myTransform.forward);

					GameObject smashEffect = PoolManager.current.GetSmashEffect();
					if (smashEffect != null) {
						smashEffect.transform.position = hit.transform.position;
						smashEffect.transform.parent = hit.transform;
						smashEffect.SetActive(true);
						DisableEffect(smashEffect, 5);
					}

				} else {
					playerKilled = true;
				}
			}

			if (playerKilled) {
				KilledByCollider = hit.name;
				_isDead = true;
				_isRunning = false;
				_animator.SetTrigger("WallHit");
				AddImpact(-myTransform.forward, 200);
				_move.y = jump / 2;
				SoundManager.current.PlayCarHit();
				OnDeath();
			}
		}
	}

	private void OnTriggerEnter(Collider collider) {
		if (collider.tag == "Coin") {
			CollectCoin(collider.gameObject);
		}
		if (collider.tag == "Pickups") {
			CollectPickups(collider.gameObject);
		}

		// Entering a junction stores its center and name, which _turn uses to snap lanes.
		if (collider.gameObject.tag == "Turn") {
			_turnColliderPosition = collider.bounds.center;
			_junctionName = collider.gameObject.name;
			if (!_isDead)
				_junctionRotation = myTransform.rotation.eulerAngles;
			// During a head start the route is chosen at random among the letters S, L and R in
			// the junction name. Picking S leads to no turn, so the player goes straight. For
			// example, "SR" gives a 50% chance of turning right.
			if (_headStart) {
				string _directions = string.Empty;
				if (collider.gameObject.name.Contains("S")) {
					_directions += "S";
				}
				if (collider.gameObject.name.Contains("L")) {
					_directions += "L";
				}
				if (collider.gameObject.name.Contains("R")) {
					_directions += "R";
				}
				string _pickDirection = _directions.Substring(Random.Range(0, _directions.Length), 1);

				if (_pickDirection == "R") {

					TurnRight();
				}
				if (_pickDirection == "L") {
					TurnLeft();
				}

			} else {
				_allowTurn = true;
				// Turns are buffered: a side swipe made within 0.3 s before reaching the junction
				// still turns if the junction name allows that direction.
				if (_lastSwipeTime > Time.time - 0.3f) {
					if (lastSwipe == SwipeDirections.Right && collider.gameObject.name.Contains("R")) {
						TurnRight();
					}
					if (lastSwipe == SwipeDirections.Left && collider.gameObject.name.Contains("L")) {
						TurnLeft();
					}
				}
			}

			// Clears any leftover sideways push so it does not carry through the turn.
			_lineChangeForce = Vector3.zero;

		}
		if (collider.gameObject.tag == "Entry") {
			// A track Entry trigger resets per-track distance and tells GameManager which root
			// piece is now current.
			TrackDistance = 0;
			GameManager.current.OnTrackEnter(collider.transform.root.gameObject);
		}
		if (collider.gameObject.tag == "S-Spawn" || collider.gameObject.tag == "R-Spawn" || collider.gameObject.tag == "L-Spawn") {
			GameManager.current.SpawnTrack(collider.transform.root.gameObject, collider.gameObject.tag);
		}
		if (collider.gameObject.tag == "Tutorial") {
			UIManager.current.ShowTutorial(collider.gameObject.name);
		}

	}

	private void OnTriggerExit(Collider collider) {
		if (collider.gameObject.tag == "Turn") {
			// Leaving the junction closes the turn window, so later side inputs become dodges
			// again.
			_turnColliderPosition = Vector3.zero;
			_allowTurn = false;

			_junctionName = string.Empty;
		}


	}

	/// <summary>
	/// Coins are detached and hidden rather than destroyed, and a pooled collect effect is parented
	/// to the player. Coin value comes from the object name: "redcoin" 2, "bluecoin" 3, anything
	/// else 1.
	/// </summary>
	private void CollectCoin(GameObject _coin) {
		_coin.transform.parent = null;
		_coin.SetActive(false);
		GameObject _effect = PoolManager.current.GetCollectStartEffect();
		_effect.transform.position = _coin.transform.position + myTransform.forward;
		_effect.SetActive(true);
		_effect.transform.parent = myTransform;


		int _amount = 1;

		if (_coin.name == "redcoin") {
			_amount = 2;
		}
		if (_coin.name == "bluecoin") {
			_amount = 3;
		}

		UIManager.current.OnCollectCoins(_amount);
		MissionManager.current.OnCoinCollect(_amount);
	}


	/// <summary>
	/// Pickups are told apart by exact GameObject name; each known name notifies the UI or bumps a
	/// session counter, and every pickup is then hidden, shown with an effect and reported to
	/// missions.
	/// </summary>
	private void CollectPickups(GameObject _item) {
		if (_item.name == "Money Bag") {
			UIManager.current.OnCoinBagCollect();
		}

		if (_item.name == "Magnet") {
			UIManager.current.OnMagnetCollect();
		}
		if (_item.name == "Coin Multiplayer") {
			UIManager.current.OnCoinMultiplayerCollect();
		}
		if (_item.name == "Score Multiplayer") {
			UIManager.current.OnScoreBoosterCollect();
		}
		if (_item.name == "Instarage") {
			UIManager.current.OnInstaRageCollect();
		}
		if (_item.name == "Big Bucks") {
			UIManager.current.OnBigBucksCollect();
		}
		if (_item.name == "Head Start") {
			SessionManager.current.HeadStarts++;
		}
		if (_item.name == "Key Card") {
			SessionManager.current.KeyCards++;
		}

		_item.transform.parent = null;
		_item.SetActive(false);
		GameObject _effect = PoolManager.current.GetCollectStartEffect();
		_effect.transform.position = _item.transform.position + myTransform.forward;
		_effect.SetActive(true);
		_effect.transform.parent = myTransform;

		SoundManager.current.PlayItemPickup();

		MissionManager.current.OnBoosterCollect(_item.name);
	}

	/// <summary>
	/// If death happens inside a junction trigger, _allowTurn is reopened so a later revive can
	/// still take the turn.
	/// </summary>
	private void OnDeath() {
		if (_junctionName != string.Empty) {
			_allowTurn = true;
		}
		StopRageMode();
		StartCoroutine(_OnDeath());
	}

	/// <summary>
	/// Death effects are staged in time: the death effect appears after 0.25 s, then about 0.19 s
	/// later the coroutine waits until the body is grounded before the impact sound, rock effect
	/// and GameManager.OnDeath.
	/// </summary>
	private IEnumerator _OnDeath() {
		yield return new WaitForSeconds(0.25f);
		DeathEffect.SetActive(true);
		yield return new WaitForSeconds(0.19f);
		while (!_characterController.isGrounded) {
			yield return null;
		}
		SoundManager.current.PlayDeathGroundImpact();
		GroundRockHitEffect.transform.parent = null;
		GroundRockHitEffect.SetActive(true);
		GameManager.current.OnDeath();
		yield return null;
	}

	public bool IsDead() {
		return _isDead;
	}

	/// <summary>
	/// Reports false while save-me running is active, even though _isRunning may be true.
	/// </summary>
	public bool IsRunning() {
		if (_isSaveMeRunning)
			return false;
		return _isRunning;
	}

	public bool IsDodging() {
		return _isDodging;
	}

	public bool IsSliding() {
		return _isSliding;
	}

	public bool IsGrounded() {
		return _characterController.isGrounded;
	}

	/// <summary>
	/// True only on the way down of a jump, judged by the controller's actual vertical velocity.
	/// </summary>
	public bool IsFalling() {
		if (_isJumping) {
			if (_characterController.velocity.y < 0)
				return true;
		}


		return false;
	}

	public bool IsRageMode() {
		if (RageModeActiveTime > 0)
			return true;
		return false;
	}

	public bool IsMagnetActive() {
		if (Magnet.activeSelf)
			return true;
		return false;
	}

	public int GetCurrentLane() {
		return _currentLane;
	}

	public Vector3 GetGroundPosition() {
		return _ground;
	}

	public bool IsCharging() {
		return _isCharging;
	}

	public bool IsJumping() {
		return _isJumping;
	}

	public bool CameraFollow() {
		return _followCamera;
	}

    /// <summary>
    /// Finds a sensor by its GameObject name with a linear scan; returns null when none matches.
    /// </summary>
    public RhinboSensor GetSensor(string name) {
		for (int i = 0; i < Sensors.Length; i++) {
			if (Sensors[i].name == name) {
				return Sensors[i];
			}
		}

		return null;
	}

    /// <summary>
    /// Unknown sensor names count as not blocked.
    /// </summary>
    public bool IsSensorBlocked(string name) {
		for (int i = 0; i < Sensors.Length; i++) {
			if (Sensors[i].name == name) {
				return Sensors[i].IsBlocked();
			}
		}

		return false;
	}

	private float _defaultSpeed;

    /// <summary>
    /// Saves the current speed for StopHeadStart, then derives cap and acceleration from
    /// MyAdRotator values: a value of 2 gives SpeedCap 40 + 14 = 54 and Acceleration 0.12.
    /// </summary>
    public void StartRun() {
		_defaultSpeed = speed; //getting default forward speed
		SpeedCap = 40+7*Elreno.Adrotator.MyAdRotator.current.RhinboSpeedCap;
		Acceleration = 0.06f*Elreno.Adrotator.MyAdRotator.current.RhinboAcceleration;
		_isRunning = true;
	}

	/// <summary>
	/// Camera follow is turned off here even if the jump is refused; it comes back on at the next
	/// Ground, roof or ramp contact.
	/// </summary>
	public void DoJump() {
		if (_isDead)
			return;
		_followCamera = false;
		isOnVehicleRoof = false;
		if (_isRunning && !_isJumping && !_isDead) {
			SlideEffect.SetActive(false);
			if (JumpLandEffect.activeInHierarchy)
				JumpLandEffect.SetActive(false);
			_animator.SetTrigger("CancelSlide");
			_highLand = false;
			_isJumping = true;
			_isCharging = false;
			_isSliding = false;
			_move.y = jump;
			_lastJumpTime = Time.time;
			SoundManager.current.PlayJump();
			// A jump starting above y = 4 (for example from a vehicle roof) is marked high, which
			// makes a ground pound possible on landing.
			if (myTransform.position.y > 4) {
				_highJump = true;
			} else {
				_highJump = false;
			}

			RhinboSensor _jumpSensor = GetSensor("AutoPilot Front Sensor");


			MissionManager.current.OnJump(_jumpSensor.isJumpBarier);
		}
	}

    /// <summary>
    /// On the ground, a slide becomes a charge when the front sensor sees a car. In the air it does
    /// not slide: it sets _highLand and adds 40 units per second of downward speed for a slam.
    /// </summary>
    public void DoSlide() {
		if (_isRunning && !_isSliding && !_isJumping && !_isDead) {
			RhinboSensor _slideSensor = GetSensor("AutoPilot Front Sensor");


			if (_slideSensor && _slideSensor.IsCar()) {
				DoCharge();
				return;

			}

			_isCharging = false;
			_isSliding = true;
			_animator.SetTrigger("Slide");
			SoundManager.current.PlaySlide();


			StartCoroutine(_doSlide());

			MissionManager.current.OnSlide(_slideSensor.isSlideBarier);
		} 

		if (_isJumping) {
			if (myTransform.position.y > 6)
				SoundManager.current.PlayStartHighJump();
			else
				SoundManager.current.PlayJump();
			_highLand = true;
			_move.y -= 40;
		}
	}

	/// <summary>
	/// Shrinks the capsule to height 2 centered at y = 1 for 0.7 s so low obstacles pass overhead.
	/// Toggling SlideEffect off first restarts it if it was already showing.
	/// </summary>
	private IEnumerator _doSlide() {
		_characterController.height = 2.0F;
		_characterController.center = new Vector3(0, 1.0F, 0);
		SlideEffect.SetActive(false);
		SlideEffect.SetActive(true);
		yield return new WaitForSeconds(0.7f);
		_characterController.height = _standingHeight;
		_characterController.center = _standingCenter;

		_isSliding = false;
		yield return null;
	}

	/// <summary>
	/// Head start puts the autopilot in charge at full SpeedCap, with invisibility lasting 3 s
	/// beyond the head start time so the tint blink phase overlaps its end.
	/// </summary>
	public void GoHeadStart() {
		if (_isDead)
			return;
		_headStart = true;
		RageModeEffect.SetActive(true);
		RhinboAutoPilot.current.IsActive = true;
		speed = SpeedCap;
		_invisibleModeTime = UIManager.current.HeadStartActiveTime + 3;
	}

	/// <summary>
	/// Restores the speed saved in StartRun and leaves 3 s of invisibility as a grace period.
	/// </summary>
	public void StopHeadStart() {
		_headStart = false;
		RageModeEffect.SetActive(true);
		RhinboAutoPilot.current.IsActive = false;
		speed = _defaultSpeed;
		_invisibleModeTime = 3;
	}


	public void DoCharge() {
		if (_isRunning && !_isCharging && !_isDead && !_isJumping && !_isSliding && !_isCharging) {
			_isCharging = true;
			_animator.SetTrigger("Charge");
			SoundManager.current.PlayCharge();
			StartCoroutine(_doCharge());
		}
	}

	/// <summary>
	/// The charge window lasts 0.5 s; during it OnCarHit smashes cars that CarMove reports as
	/// smashable.
	/// </summary>
	private IEnumerator _doCharge() {
		ChargeEffect.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		_isCharging = false;
		yield return null;
	}

	/// <summary>
	/// Lanes run from -1 to 1, so a right dodge is only taken from lane 0 or -1. A sensor reporting
	/// a block or a ramp on that side cancels it.
	/// </summary>
	public void DodgeRight() {
		if (_isDead)
			return;
		if (IsSensorBlocked("RightDodge") || GetSensor("RightDodge").isRamp) {
			return;
		}
		if (_currentLane <= 0) {
			_stopDodgeTurn = false;
			StartCoroutine(_DodgeRight());
			_isDodging = true;
			SoundManager.current.PlayDodge();
			_currentLane++;
		}
	}

	/// <summary>
	/// Raises the Turn parameter by 0.1 per frame to 0.5 over 5 frames, then lets Update ease it
	/// back once _stopDodgeTurn is set.
	/// </summary>
	private IEnumerator _DodgeRight() {
		_dodgeTurnAmount = 0f;
		for (int i = 0; i < 5; i++) {
			_dodgeTurnAmount += 0.1f;
			_animator.SetFloat("Turn", _dodgeTurnAmount);
			yield return null;

		}
		_stopDodgeTurn = true;
		yield return null;
	}

	public void DodgeLeft() {
		if (_isDead)
			return;		
		if (IsSensorBlocked("LeftDodge") || GetSensor("LeftDodge").isRamp) {
			return;
		}
		if (_currentLane >= 0) {    
			_stopDodgeTurn = false;
			StartCoroutine(_DodgeLeft());
			_isDodging = true;
			_currentLane--;
			SoundManager.current.PlayDodge();
		}       
	}

	private IEnumerator _DodgeLeft() {
		_dodgeTurnAmount = 0f;
		for (int i = 0; i < 5; i++) {
			_dodgeTurnAmount -= 0.1f;
			_animator.SetFloat("Turn", _dodgeTurnAmount);
			yield return null;
		}
		_stopDodgeTurn = true;
		yield return null;
	}

	/// <summary>
	/// Turns have a 0.5 s cooldown. Clearing _ground stops lane steering until the next Ground
	/// contact on the new heading.
	/// </summary>
	public void TurnRight() {
		if (_isDead)
			return;
		if (_lastTurnTime < Time.time - 0.5f) {
			SoundManager.current.PlayDodge();
			_lastTurnTime = Time.time;
			_allowTurn = false;

			_ground = Vector3.zero;
			StartCoroutine(_turn(1));
		}
	}

	public void TurnLeft() {
		if (_isDead)
			return;
		if (_lastTurnTime < Time.time - 0.5f) {
			SoundManager.current.PlayDodge();	
			_lastTurnTime = Time.time;
			_allowTurn = false;
			_ground = Vector3.zero;
			StartCoroutine(_turn(-1));
		}
	}

	/// <summary>
	/// Before rotating, the lane is re-derived from where the player stands relative to the
	/// junction center, and the coordinate along the old heading is snapped to match. After a 90°
	/// turn that coordinate becomes the lateral one. For example, heading +x and turning right with
	/// the center 2 units ahead: lane 1, x set to center.x - 3.
	/// </summary>
	IEnumerator _turn(int direction) {
		_isTurning = true;
		if (Mathf.Abs(myTransform.forward.x) > 0.5f) {
			if (_turnColliderPosition.x - myTransform.position.x > 0.5f) {
				_currentLane = direction;
			} else if (_turnColliderPosition.x - myTransform.position.x < -0.5f) {
				_currentLane = -direction;
			} else {
				_currentLane = 0;
			}
			
			Vector3 _pos = myTransform.position;
			_pos.x = _turnColliderPosition.x - lane * _currentLane * direction;
			myTransform.position = _pos;

			// Facing -x flips the lane sign, matching the heading-dependent sign rule used in
			// Update.
			if (myTransform.forward.x < -0.5f) {
				_currentLane = -_currentLane;
			}
		} 
		if (Mathf.Abs(myTransform.forward.z) > 0.5f) {
			if (_turnColliderPosition.z - myTransform.position.z > 0.5f) {
				_currentLane = direction;
			} else if (_turnColliderPosition.z - myTransform.position.z < -0.5f) {
				_currentLane = -direction;
			} else {
				_currentLane = 0;
			}
			

			Vector3 _pos = myTransform.position;
			_pos.z = _turnColliderPosition.z - lane * _currentLane * direction;
			myTransform.position = _pos;
					
			if (myTransform.forward.z < -0.5f) {
				_currentLane = -_currentLane;
			}
			            
		}
		// The target rotation is computed up front so the 9 frames of 10° steps can be snapped to
		// an exact 90° at the end, removing any drift.
		Vector3 finalRotation = myTransform.localRotation.eulerAngles + new Vector3(0, 90 * direction, 0);

		float _rotAmount = 0f;
		int i = 0;
		while (i < 9) {
			// The Turn parameter climbs by 0.1 for 5 frames to 0.5, falls for 4 frames to 0.1, and
			// is then set to 0.
			if (i < 5) {
				_rotAmount += direction * 0.1f;
			} else {
				_rotAmount -= direction * 0.1f;
			}
			_animator.SetFloat("Turn", _rotAmount);
			myTransform.Rotate(new Vector3(0, 10 * direction, 0));
			yield return null;
			i++;
		}

		_animator.SetFloat("Turn", 0);
		myTransform.rotation = Quaternion.Euler(finalRotation);

		_isTurning = false;
		yield return null;

	}

	public void GoRageMode() {
		if (_isDead)
			return;
		SoundManager.current.PlayRageModeActivation();
		MissionManager.current.OnRageModeUse();
		SoundManager.current.OnRageModeActivation(true);
		// Rage length comes from SessionManager; IsRageMode stays true while RageModeActiveTime is
		// above zero.
		RageModeActiveTime = SessionManager.current.GetRageModeDuration();
		RageModeEffect.SetActive(true);
	}

	private void UpdateAnimator(Vector3 move) {
		_animator.SetFloat("Forward", _forwardAmount, 0.1f, Time.deltaTime);
		_animator.SetBool("OnGround", _characterController.isGrounded);
		if (!_characterController.isGrounded) {
			_animator.SetFloat("Jump", _characterController.velocity.y);
		}


		// The leg in front is read from the animation clip's normalized time shifted by 0.2 and
		// wrapped: time 0.4 becomes 0.6, which is at least 0.5, so JumpLeg = -forward.
		float _runCycle = 0.2f;
		float _runCycleHalf = 0.5f;
		float _runCycleAdjusted = Mathf.Repeat(
			_animator.GetCurrentAnimatorStateInfo(0).normalizedTime + _runCycle, 1);
		float _legValue = (_runCycleAdjusted < _runCycleHalf ? 1 : -1) * _forwardAmount;
		if (_characterController.isGrounded) {
			_animator.SetFloat("JumpLeg", _legValue);
			// On a vehicle roof, each change of leg value plays a footstep-on-metal sound.
			if (isOnVehicleRoof && lastLeg != _legValue) {
				lastLeg = _legValue;
				SoundManager.current.PlayJumpLandOnVehicles();
			}

		}
	}

	private float lastLeg = 0f;

    /// <summary>
    /// Downward directions are mirrored upward so knockback never pushes into the ground; the force
    /// is divided by mass, so 200 gives about 66.7.
    /// </summary>
    public void AddImpact(Vector3 dir, float force) {
		dir.Normalize();
		if (dir.y < 0)
			dir.y = -dir.y; // reflect down force on the ground
		_impact += dir.normalized * force / _mass;
	}

	public void SlowMotion(float duration) {
		if (!_headStart) {
			StartCoroutine(_SlowMotion(duration));
		}
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so at 0.2 scale a 0.3 s wait lasts about 1.5 s of real time
	/// before the previous scale is restored.
	/// </summary>
	IEnumerator _SlowMotion(float duration) {
		float _timeScale = Time.timeScale;
		Time.timeScale = 0.2f;
		yield return new WaitForSeconds(duration);
		Time.timeScale = _timeScale;
		GroundPoundEffect.SetActive(false);
	}

	public void ActivateMagnet(bool _activate) {
		Magnet.SetActive(_activate);
	}
}
