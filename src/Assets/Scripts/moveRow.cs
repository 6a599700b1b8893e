/*
 * Moves one table football rod. In one-player mode, rods under team2 follow a per-row AI chosen by
 * the rod's name. Otherwise the rod follows a mouse drag on platform 2, or else the finger that
 * first touched it. Input moves the rod only along z, clamped to limitBot..limitTop, and turns
 * horizontal pointer movement into torque about z. Collisions play a random kick sound. A row4
 * goalie that stays in contact for too long shifts its target briefly to work free.
 */
using UnityEngine;

public class moveRow : MonoBehaviour {
	private Ray ray;
	private RaycastHit hit;
	private Vector3 screenPoint;
	private Vector3 offset;
	private bool drag;
	public float limitTop;
	public float limitBot;
	/// <summary>
	/// Id of the finger controlling this rod; -1 means no finger owns it.
	/// </summary>
	private int whichFinger = -1;
	Vector3 speed = new Vector3();
	public GameObject ball;
	/// <summary>
	/// Countdown for an AI flick: it starts at 100 and drops by one per frame.
	/// </summary>
	private int flick;
	private AudioClip[] kick = new AudioClip[4];
	
	private float slideSpeed = 1f;
	
	// Use this for initialization
	void Start () {
		// Raises the spin limit so that fast flicks are not capped at the engine default.
		rigidbody.maxAngularVelocity = 50f;
		if( gameObject.transform.name == "row6" ) {
			slideSpeed = 2.5f;
		}
		
		kick[0] = (AudioClip)Resources.Load( "kick0" );
		kick[1] = (AudioClip)Resources.Load( "kick1" );
		kick[2] = (AudioClip)Resources.Load( "kick2" );
		kick[3] = (AudioClip)Resources.Load( "kick3" );
	}
	
	private float rowOffset;
	private float goalieOffset;
	
	/// <summary>
	/// Offsets the hard-mode goalie's target 0.5 toward z = 0 for a random 0.8 to 1.2 seconds. The
	/// offset is used only in the hard-mode velocity line.
	/// </summary>
	private void goalieStuck() {
		if( transform.position.z < 0f ) {
			goalieOffset = 0.5f;
		} else {
			goalieOffset = -0.5f;
		}
		Invoke( "zeroGoalie", Random.Range( 0.8f, 1.2f ) );
	}
	
	private void zeroGoalie() {
		goalieOffset = 0f;
	}
	
	float touchedTime;
	
	// Update is called once per frame
	void Update () {
		// AI branch: only team2 rows are driven, and any other name does nothing.
		if( menu.players == 1 && gameObject.transform.parent.name == "team2" ) {
			switch( gameObject.transform.name ) {
				case "row4": {
					// Reacts while the ball is within 2 units in x on easy and 3 on hard.
					if( Mathf.Abs( transform.position.x - ball.transform.position.x ) < 2 + menu.difficulty) {
						// The integer range excludes 100, so the odds are 1 in 99 per frame. Flick
						// runs 100..81 push forward, 80..21 pull back and 20..1 coast.
						if( flick == 0 && Random.Range( 1, 100 ) == 1 ) {
							flick = 100;
							transform.rigidbody.angularVelocity = Vector3.forward * 0f;
						}
						if( flick > 0 ) {
							if( flick > 80 ) {
								transform.rigidbody.AddTorque( Vector3.forward * 2.5f );
							} else if( flick > 20 ) {
								transform.rigidbody.AddTorque( Vector3.forward * -2f );
							}
							flick -= 1;
						}
						transform.rigidbody.AddTorque( Vector3.forward * -1f );
						// Easy mode pushes toward the ball's z when more than 0.6 away, and zeroes
						// the velocity once the rod is past its limits.
						if( menu.difficulty == 0 ) {
							transform.rigidbody.AddTorque( Vector3.forward * -1f );
							if( Mathf.Abs( ball.transform.position.z - transform.position.z ) > 0.6f ) {
								if( ball.transform.position.z > transform.position.z ) {
									transform.rigidbody.AddForce( Vector3.forward * 15f );
								} else {
									transform.rigidbody.AddForce( -Vector3.forward * 15f );
								}
							}
							if( transform.position.z > limitTop || transform.position.z < limitBot ) {
								transform.rigidbody.velocity = Vector3.forward * 0f;
							}
						} else {
							transform.rigidbody.AddTorque( Vector3.forward * -1.5f );
							// Velocity is proportional to the gap, e.g. a gap of 1 with
							// goalieSpeed 4 gives 4 units/s.
							rigidbody.velocity = new Vector3( 0f, 0f, ( goalieOffset + ball.transform.position.z - transform.position.z ) * menu.goalieSpeed );
						}
					}
				}
				break;
				case "row5": {
					// Active while the ball lies between 2 units behind and 1.2 ahead of the rod
					// in x.
					if( ball.transform.position.x - transform.position.x < 1.2 ) {
						if( transform.position.x - ball.transform.position.x < 2f ) {
							if( ball.transform.position.z > 0.7f ) {
								rowOffset = -1.5f;
							} else if( ball.transform.position.z < -0.9f ) {
								rowOffset = 1.0f;
							} else {
								rowOffset = -0.2f;
							}
							
							// The lerp factor is deltaTime × slideSpeed × 2 on easy and × 3 on
							// hard.
							transform.position = Vector3.Lerp( transform.position, new Vector3( transform.position.x, transform.position.y, ball.transform.position.z + rowOffset ), Time.deltaTime * slideSpeed * (menu.difficulty + 2) );
							
							// Flick odds are 1 in 69 per frame on easy and 1 in 53 on hard.
							if( flick == 0 && Random.Range( 1, 70 - (16*menu.difficulty) ) == 1 ) {
								flick = 100;
								transform.rigidbody.angularVelocity = Vector3.forward * 0f;
							}
							if( flick > 0 ) {
								if( flick > 80 ) {
									transform.rigidbody.AddTorque( Vector3.forward * ( 3.5f + menu.difficulty ) );
								} else if( flick > 20 ) {
									transform.rigidbody.AddTorque( Vector3.forward * ( -3.0f - menu.difficulty ) );
								}
								flick -= 1;
							}
							transform.rigidbody.AddTorque( Vector3.forward * -1f );
						}
					}
				}
				break;
				case "row6": {
						if( Mathf.Abs( transform.position.x - ball.transform.position.x ) < 1.5 ) {
							if( ball.transform.position.z > -0.2f ) {
								rowOffset = -0.75f;
							} else {
								rowOffset = 1.1f;
							}
							// Physics motion is cancelled so that only the lerp places the rod.
							transform.rigidbody.velocity = new Vector3( 0f, 0f, 0f );
							transform.position = Vector3.Lerp( transform.position, new Vector3( transform.position.x, transform.position.y, ball.transform.position.z + rowOffset ), Time.deltaTime * slideSpeed );
							
							// Once aligned within 0.3, a ball more than 0.4 ahead gets a gentle
							// turn. Otherwise a 1-in-79 flick spins the rod at -20 for 30 frames.
							if( Mathf.Abs( ball.transform.position.z + rowOffset - transform.position.z ) < 0.3f ) {
								if( ball.transform.position.x - 0.4 > transform.position.x ) {
									transform.rigidbody.AddTorque( Vector3.forward * 0.3f );
								} else {
									if( flick == 0 && Random.Range( 1, 80 ) == 1 ) {
										flick = 100;
									}
									if( flick > 0 ) {
										if( flick > 70 ) {
											transform.rigidbody.angularVelocity = Vector3.forward * -20f;
										}
										flick -= 1;
									}
								}								
							}
						}
				}
				break;
			}
		} else {
			if( menu.platformVersion == 2 ) {
				if( Input.GetMouseButtonDown( 0 ) ) {
			        ray = Camera.main.ScreenPointToRay( Input.mousePosition );
			        if( Physics.Raycast( ray, out hit ) && hit.transform.gameObject == gameObject ) {
			            screenPoint = Camera.main.WorldToScreenPoint( transform.position );
			            // The offset keeps the grab point under the pointer, so the rod does not
			            // jump to it.
			            offset = transform.position - Camera.main.ScreenToWorldPoint( new Vector3( Input.mousePosition.x, Input.mousePosition.y, screenPoint.z ) );
			            drag = true;
			        }
			    }
			    if( Input.GetMouseButton( 0 ) && drag ) {
			        Vector3 curScreenPoint = new Vector3( Input.mousePosition.x, Input.mousePosition.y, screenPoint.z );
			        Vector3 curPosition = Camera.main.ScreenToWorldPoint( curScreenPoint ) + offset;
			        transform.position = new Vector3( transform.position.x, transform.position.y, curPosition.z );
					transform.position = new Vector3( transform.position.x, transform.position.y, Mathf.Clamp( transform.position.z, limitBot, limitTop ) );
					
					// The mouse x axis is negated and scaled by 30. Below 0.05 the spin stops, so
					// a still pointer holds the rod's angle.
					speed = new Vector3( -Input.GetAxis( "Mouse X" ), Input.GetAxis( "Mouse Y" ), 0.0f );
					transform.rigidbody.AddTorque( Vector3.forward * speed.x * 30f );
					if( Mathf.Abs( speed.x ) < 0.05 ) {
						transform.rigidbody.angularVelocity = new Vector3( 0f, 0f, 0f );
					}
			    }
			    if( Input.GetMouseButtonUp( 0 ) ) {
			        drag = false;
			    }
			} else {
				// A finger is claimed only when none is held and its touch began on this rod.
				if( whichFinger == -1 ) {
					foreach( Touch touch in Input.touches ) {
						if( touch.phase == TouchPhase.Began ) {
							ray = Camera.main.ScreenPointToRay( touch.position );
					        if( Physics.Raycast( ray, out hit ) && hit.transform.gameObject == gameObject ) {
					            screenPoint = Camera.main.WorldToScreenPoint( transform.position );
								offset = transform.position - Camera.main.ScreenToWorldPoint( new Vector3( touch.position.x, touch.position.y, screenPoint.z ) );          		
					            whichFinger = touch.fingerId;
					        }
						}
					}
				}
				foreach( Touch touch in Input.touches ) {
			        if( touch.fingerId == whichFinger && whichFinger != -1 ) {
						if( touch.phase == TouchPhase.Canceled  || touch.phase == TouchPhase.Ended ) {
			        		// Releases ownership so that a new touch can claim the rod.
			        		whichFinger = -1;
			        	} else {
			        		Vector3 curScreenPoint = new Vector3( touch.position.x, touch.position.y, screenPoint.z );
					        Vector3 curPosition = Camera.main.ScreenToWorldPoint( curScreenPoint ) + offset;
					        transform.position = new Vector3( transform.position.x, transform.position.y, curPosition.z );
							transform.position = new Vector3( transform.position.x, transform.position.y, Mathf.Clamp( transform.position.z, limitBot, limitTop ) );
							// Pixel delta × rotateSpeed: e.g. 5 px × -10 gives a torque of -50.
							speed.x = touch.deltaPosition.x;
							transform.rigidbody.AddTorque( Vector3.forward * speed.x * menu.rotateSpeed );
							if( Mathf.Abs( speed.x ) < 0.05 ) {
								transform.rigidbody.angularVelocity = new Vector3( 0f, 0f, 0f );
							}
						}
			        }
			    }
			}
		}
	}
	
	void OnCollisionEnter( Collision coll ) {
		// Each new contact restarts the stuck timer used in OnCollisionStay.
		touchedTime = 0f;
		if( !audio.isPlaying ) {
			// A sound plays only if none is playing and the hit's x speed is above 2.
			if( Mathf.Abs( coll.relativeVelocity.x ) > 2f ) {
				audio.clip = kick[Random.Range( 0, kick.Length )];
				audio.Play();
			}
		}
	}
	
	void OnCollisionStay( Collision coll ) {
		if( menu.players == 1 && gameObject.name == "row4" ) {
			touchedTime += Time.deltaTime;
			// More than 0.05 seconds of continuous contact triggers goalieStuck, then the timer
			// restarts.
			if( touchedTime > 0.05f ) {
				goalieStuck();
				touchedTime = 0f;
			}
		}
	}
}
