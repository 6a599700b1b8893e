/*
 * Runs the menu, settings and pause controls of a table football game, and shares the chosen
 * settings through static fields that other scripts read. Awake sets up ads for some platform
 * values, then restores sound, player count, goal target and difficulty from PlayerPrefs. Start
 * builds the colour table, repaints both teams' kits, places the camera over the menu and freezes
 * time. Update turns each release of mouse button 0 into a raycast and dispatches on the name of
 * the object hit. A chosen option's sprite is drawn at alpha 255 and its unchosen siblings at
 * alpha 55.
 */
using UnityEngine;

public class menu : MonoBehaviour {
	/// <summary>
	/// Nine solid colours, filled in Start; any kit index below 9 is used directly as a position in
	/// this table.
	/// </summary>
	Color[] colArr = new Color[9];
	/// <summary>
	/// Chooses per-platform behaviour: 0 and 3 run the banner and interstitial ads, 2 uses mouse
	/// dragging in moveRow and keeps the arm and neck objects, and 5 and 6 slow touch rotation.
	/// This class only reads it.
	/// </summary>
	public static int platformVersion;
	
	public GameObject playField;
	/// <summary>
	/// Current kit indices per team and garment; each setter below saves its index to PlayerPrefs
	/// under the matching key.
	/// </summary>
	private int p1TopCol;
	private int p1BotCol;
	private int p2TopCol;
	private int p2BotCol;
	private GameObject[] cloths;
	public GameObject soundOn;
	public GameObject soundOff;
	public GameObject play1;
	public GameObject play2;
	public Texture[] tops;
	public Texture[] bots;
	public GameObject ball;
	public GameObject back;
	public GameObject whistle;
	public GameObject pauseButon;
	public GameObject settings;
	public Texture[] stripes;
	
	public GameObject goal1;
	public GameObject goal3;
	public GameObject goal5;
	public GameObject levelEasy;
	public GameObject levelHard;
	
	/// <summary>
	/// Read by moveRow: with 1 player, the rods under team2 are driven by the AI instead of by
	/// input.
	/// </summary>
	public static int players = 1;
	/// <summary>
	/// Multiplier from a finger's x delta to rod torque in moveRow; it is negative, so a rightward
	/// drag gives negative torque about z.
	/// </summary>
	public static float rotateSpeed = -10f;
	public static int team1Score;
	public static int team2Score;
	/// <summary>
	/// 0 is easy and 1 is hard; moveRow adds it to AI reach, slide speed and flick odds.
	/// </summary>
	public static int difficulty = 1;
	public static int gameState;
	/// <summary>
	/// In hard mode the AI goalie's z velocity is its z gap to the ball times this value.
	/// </summary>
	public static float goalieSpeed = 4f;
	
	public static GoogleMobileAdBanner googleBanner;
	/// <summary>
	/// True from the interstitial loaded event until the closed event.
	/// </summary>
	public static bool googleInterReady;
	/// <summary>
	/// One of 1, 3 or 5 once Awake has run.
	/// </summary>
	public static int goalsReqd = 3;
	
	private const string ANDROID_BANNERS_AD_UNIT_ID = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
	private const string ANDROID_INTERSTITIAL_AD_UNIT_ID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";

	/// <summary>
	/// Ad setup comes first so that do1Play, called further down, has a banner to show on platforms
	/// 0 and 3.
	/// </summary>
	void Awake() {
		switch( platformVersion ) {
			case 0:
			case 3: {
				// Exceptions from the ad library are swallowed, so the menu still initialises
				// without ads.
				try {
					GoogleMobileAd.Init( ANDROID_BANNERS_AD_UNIT_ID, string.Empty );
					googleBanner = GoogleMobileAd.CreateAdBanner( TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER );
					
					GoogleMobileAd.SetInterstisialsUnitID( ANDROID_INTERSTITIAL_AD_UNIT_ID, string.Empty );
					googleInterReady = false;
					// Listeners are registered before the first load, which waits 7 seconds; each
					// later load is queued from OnInterstitialClosed.
					GoogleMobileAd.controller.addEventListener( "on_interstitial_ad_loaded", new EventHandlerFunction( OnInterstitialIsLoaded ) );
					GoogleMobileAd.controller.addEventListener( "on_interstitial_ad_closed", new EventHandlerFunction( OnInterstitialClosed ) );
					Invoke( "startToLoadInterstitials", 7f );
				} catch { }
			}
			break;
			
			case 5: {
				try {
					rotateSpeed = -1f;
				} catch {}
			}
			break;
			
			case 6: {
				rotateSpeed = -1f;
			}
			break;
		}
		
		// With nothing saved this restores sound on, one player, three goals and easy. Every do*
		// call writes its value back, so the first launch stores these defaults.
		if( PlayerPrefs.GetInt( "sound", 1 ) == 1 ) {
			doSoundOn();
		} else {
			doSoundOff();
		}
		
		if( PlayerPrefs.GetInt( "players", 1 ) == 1 ) {
			do1Play();
		} else {
			do2Play();
		}
		
		goalsReqd = PlayerPrefs.GetInt( "goals", 3 );
		// Any stored value other than 1 or 3 is treated as 5.
		if( goalsReqd == 1 ) {
			doGoal1();
		} else if( goalsReqd == 3 ) {
			doGoal3();			
		} else {
			doGoal5();
		}
		
		if( PlayerPrefs.GetInt( "diff", 0 ) == 1 ) {
			doHard();
		} else {
			doEasy();
		}		
	}
	
	/// <summary>
	/// The option setters act as radio groups: each stores its value in a static and in
	/// PlayerPrefs, then dims the other choices.
	/// </summary>
	private void doHard() {
		difficulty = 1;
		PlayerPrefs.SetInt( "diff", difficulty);
		levelEasy.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 55 );
		levelHard.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 255 );
	}
	
	private void doEasy() {
		difficulty = 0;
		PlayerPrefs.SetInt( "diff", difficulty);
		levelEasy.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 255 );
		levelHard.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 55 );
	}
	
	private void doGoal1() {
		goalsReqd = 1;
		PlayerPrefs.SetInt( "goals", goalsReqd);
		goal1.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 255 );
		goal3.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 55 );
		goal5.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 55 );
	}
	
	private void doGoal3() {
		goalsReqd = 3;
		PlayerPrefs.SetInt( "goals", goalsReqd);
		goal1.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 55 );
		goal3.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 255 );
		goal5.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 55 );
	}
	
	private void doGoal5() {
		goalsReqd = 5;
		PlayerPrefs.SetInt( "goals", goalsReqd);
		goal1.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 55 );
		goal3.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 55 );
		goal5.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 255 );
	}
	
	/// <summary>
	/// The banner is shown only here. In two-player mode, hideAds (polled every second from Start)
	/// hides it again.
	/// </summary>
	private void do1Play() {
		PlayerPrefs.SetInt( "players", 1 );
		play1.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 255 );
		play2.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 55 );
		players = 1;
		
		switch( platformVersion ) {
			case 0:
			case 3: {
				try {
					googleBanner.Show();
				} catch { }
			}
			break;
		}
	}
	
	private void do2Play() {
		PlayerPrefs.SetInt( "players", 2 );
		play1.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 55 );
		play2.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 255 );
		players = 2;
	}
	
	private void doSoundOn() {
		PlayerPrefs.SetInt( "sound", 1 );
		AudioListener.volume = 1f;
		soundOff.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 55 );
		soundOn.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 255 );
	}
	
	private void doSoundOff() {
		PlayerPrefs.SetInt( "sound", 0 );
		AudioListener.volume = 0f;
		soundOff.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 255 );
		soundOn.GetComponent<SpriteRenderer>().color = new Color32( 255, 255, 255, 55 );
	}
	
	/// <summary>
	/// Does nothing in one-player mode, so the banner shown by do1Play stays visible.
	/// </summary>
	private void hideAds() {
		if( players == 2 ) {
			switch( platformVersion ) {
				case 0:
				case 3: {
					try {
						googleBanner.Hide();
					} catch { }
				}
				break;
			}
		}
	}

	/// <summary>
	/// Called by name through Invoke, 7 seconds after Awake and 30 seconds after each interstitial
	/// closes.
	/// </summary>
	void startToLoadInterstitials() {
		switch( platformVersion ) {
			case 0:
			case 3: {
				GoogleMobileAd.LoadInterstitialAd();
			}
			break;
		}
	}
	
	void OnInterstitialClosed() {
		// The flag is cleared before the reload is queued, so nothing treats the closed ad as
		// still ready.
		googleInterReady = false;
		Invoke( "startToLoadInterstitials", 30f );
	}
	
	void OnInterstitialIsLoaded() {
		googleInterReady = true;
	}
	
	void OnBannerLoaded() {
	}
	
	// Use this for initialization
	void Start () {
		// Indices 0-8 are solid kit colours, and index 8 is orange.
		colArr[0] = Color.white;
		colArr[1] = Color.red;
		colArr[2] = Color.green;
		colArr[3] = Color.blue;
		colArr[4] = Color.yellow;
		colArr[5] = Color.magenta;
		colArr[6] = Color.cyan;
		colArr[7] = Color.black;
		colArr[8] = new Color32( 255, 153, 0, 255 ); // orange
		// Defaults: team 1 gets a red top (1) and white shorts (0), team 2 a blue top (3) and
		// black shorts (7).
		p1TopCol = PlayerPrefs.GetInt( "p1Top", 1 );
		p1BotCol = PlayerPrefs.GetInt( "p1Bot", 0 );
		p2TopCol = PlayerPrefs.GetInt( "p2Top", 3 );
		p2BotCol = PlayerPrefs.GetInt( "p2Bot", 7 );
		// Each setter takes the menu swatch object with the matching name, repaints every piece
		// tagged the same way and saves the index.
		setP1Top( GameObject.Find( "p1Top" ) );
		setP1Bot( GameObject.Find( "p1Bot" ) );
		setP2Top( GameObject.Find( "p2Top" ) );
		setP2Bot( GameObject.Find( "p2Bot" ) );
		whistle.SetActive( false );
		back.SetActive( false );
		
		gameState = 1;
		
		// Menu camera view; starting a match moves the camera to z -4.4.
		Camera.main.transform.position = new Vector3( 0f, 9.2f, -24.4f );
		Camera.main.transform.rotation = Quaternion.Euler( 63f, 0f, 0f );
		// Aspect is the screen ratio doubled, e.g. 1920x1080 gives 1.78 × 2 ≈ 3.56.
		Camera.main.aspect = ((float)Screen.currentResolution.width/Screen.currentResolution.height)*2f;
		Camera.main.backgroundColor = new Color32( 22, 154, 55, 207 );
		// Physics stays frozen until start or whistle sets the scale back to 1.
		Time.timeScale = 0f;
		InvokeRepeating( "hideAds", 2f, 1f );
		
		// Arm and neck objects are kept only when platformVersion is 2.
		if( platformVersion != 2 ) {
			GameObject[] arms = GameObject.FindGameObjectsWithTag( "arm" );
			foreach( GameObject arm in arms ) {
				Destroy( arm );
			}
			arms = GameObject.FindGameObjectsWithTag( "neck" );
			foreach( GameObject arm in arms ) {
				Destroy( arm );
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( Input.GetMouseButtonUp( 0 ) ) {
			Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
			RaycastHit hit;
			// Only the first collider hit counts, and the switch below acts on its name.
			if( Physics.Raycast( ray, out hit ) ) {
				// While play runs, a tap on pause pauses directly. When time is stopped, that tap
				// reaches the pause case below, whose doPause call resumes.
				if( gameState == 1 && hit.transform.name == "pause" && Time.timeScale == 1f ) {
					doPause();
				} else {
					switch( hit.transform.name ) {
						// Resets both scores, moves the camera to the play view, hides settings,
						// serves a ball and unfreezes time.
						case "start": {
							hideAds();
							team1Score = 0;
							team2Score = 0;
							Camera.main.backgroundColor = new Color32( 42, 6, 68, 207 );
							Camera.main.transform.position = new Vector3( 0f, 9.2f, -4.4f );
							settings.SetActive( false );
							ball.SetActive( true );
							ball.GetComponent<ball>().nextBall();
							Time.timeScale = 1f;
						}
						break;
						case "p1Top": {
							// Top index cycles 0..18 and wraps to 0. Values 0-8 are solid colours
							// and 9-18 use stripes[index-9]; e.g. 18 uses stripes[9], and the next
							// tap gives 0 (white).
							if( p1TopCol < 18 ) {
								p1TopCol += 1;
							} else {
								p1TopCol = 0;
							}
							setP1Top( hit.transform.gameObject );
						}
						break;
						case "p1Bot": {
							// Bottom index wraps at the length of bots and is also used as a
							// colArr index.
							if( p1BotCol < bots.Length - 1 ) {
								p1BotCol += 1;
								} else {
								p1BotCol = 0;
							}
							setP1Bot( hit.transform.gameObject );
						}
						break;
						case "p2Top": {
							if( p2TopCol < 18 ) {
								p2TopCol += 1;
							} else {
								p2TopCol = 0;
							}
							setP2Top( hit.transform.gameObject );
						}
						break;
						case "p2Bot": {
							if( p2BotCol < bots.Length - 1 ) {
								p2BotCol += 1;
							} else {
								p2BotCol = 0;
							}
							setP2Bot( hit.transform.gameObject );
						}
						break;
						// Opens a store listing chosen by platformVersion; values outside 0-8 open
						// nothing.
						case "more": {
							switch( platformVersion ) {
								case 0:
								case 1:
								case 2: {// play store
									Application.OpenURL( "https://play.google.com/store/apps/developer?id=bralavex" );
								}
								break;
								
								case 3:
								case 4: {// amazon store
									Application.OpenURL( "https://www.amazon.com/gp/mas/dl/android?p=com.bralavex.tableFootball&showAll=1" );
								}
								break;
								
								case 5:
								case 6: {// ios version
									Application.OpenURL( "http://itunes.com/bralavex" );
								}
								break;
									
								case 7:
								case 8: { // samsung apps
									Application.OpenURL( "http://www.samsungapps.com/appquery/sellerProductList.as?SellerID=SELLER_ID_PLACEHOLDER" );
								}
								break;
							}
						}
						break;
						
						case "www": {
							Application.OpenURL( "http://www.bralavex.example" );
						}
						break;
						
						case "on": {
							doSoundOn();
						}
						break;
						
						case "off": {
							doSoundOff();
						}
						break;
						
						case "1play": {
							do1Play();
						}
						break;
						
						case "2play": {
							do2Play();
						}
						break;
						
						case "pause": {
							doPause();
						}
						break;
						
						case "back": {
							// Time is restored before the ball script takes over to return to the
							// settings.
							unPause();
							ball.GetComponent<ball>().backToSettings();
						}
						break;
						
						case "whistle": {
							// Resumes play and serves a fresh ball.
							unPause();
							ball.GetComponent<ball>().nextBall();
						}
						break;
						
						case "goal1": {
							doGoal1();
						}
						break;
						
						case "goal3": {
							doGoal3();
						}
						break;
						
						case "goal5": {
							doGoal5();
						}
						break;
						
						case "easy": {
							doEasy();
						}
						break;
						
						case "hard": {
							doHard();
						}
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Undoes doPause: it restores time, shrinks the pause button back to its corner and hides the
	/// whistle and back buttons.
	/// </summary>
	private void unPause() {
		Time.timeScale = 1f;
		pauseButon.transform.localScale = new Vector3( 0.1f, 0.1f, 0.1f );
		pauseButon.transform.position = new Vector3( -6.9f, 1.2f, 2.3f );
		whistle.SetActive( false );
		back.SetActive( false );
	}
	
	/// <summary>
	/// The swatch shows tops[index]. A solid index clears each tagged piece's texture so that only
	/// the colour shows. A striped index sets the colour to white so the stripe texture is drawn
	/// untinted.
	/// </summary>
	private void setP1Top( GameObject go ) {
		go.GetComponent<Renderer>().material.mainTexture = tops[p1TopCol];
		cloths = GameObject.FindGameObjectsWithTag( "p1Top" );
		foreach( GameObject cloth in cloths ) {
			if( p1TopCol < 9 ) {
				cloth.GetComponent<Renderer>().material.mainTexture = null;
				cloth.GetComponent<Renderer>().material.color = colArr[p1TopCol];
			} else {
				cloth.GetComponent<Renderer>().material.color = Color.white;
				cloth.GetComponent<Renderer>().material.mainTexture = stripes[p1TopCol-9];
			}
		}
		PlayerPrefs.SetInt( "p1Top", p1TopCol );
	}
	
	/// <summary>
	/// Shorts get only a colour; their texture is never changed here.
	/// </summary>
	private void setP1Bot( GameObject go ) {
		go.GetComponent<Renderer>().material.mainTexture = bots[p1BotCol];
		cloths = GameObject.FindGameObjectsWithTag( "p1Bot" );
		foreach( GameObject cloth in cloths ) {
			cloth.GetComponent<Renderer>().material.color = colArr[p1BotCol];
		}
		PlayerPrefs.SetInt( "p1Bot", p1BotCol );
	}
	
	private void setP2Top( GameObject go ) {
		go.GetComponent<Renderer>().material.mainTexture = tops[p2TopCol];
		cloths = GameObject.FindGameObjectsWithTag( "p2Top" );
		foreach( GameObject cloth in cloths ) {
			if( p2TopCol < 9 ) {
				cloth.GetComponent<Renderer>().material.mainTexture = null;
				cloth.GetComponent<Renderer>().material.color = colArr[p2TopCol];
			} else {
				cloth.GetComponent<Renderer>().material.color = Color.white;
				cloth.GetComponent<Renderer>().material.mainTexture = stripes[p2TopCol-9];
			}
		}
		PlayerPrefs.SetInt( "p2Top", p2TopCol );
	}
	
	private void setP2Bot( GameObject go ) {
		go.GetComponent<Renderer>().material.mainTexture = bots[p2BotCol];
		cloths = GameObject.FindGameObjectsWithTag( "p2Bot" );
		foreach( GameObject cloth in cloths ) {
			cloth.GetComponent<Renderer>().material.color = colArr[p2BotCol];
		}
		PlayerPrefs.SetInt( "p2Bot", p2BotCol );
	}
	
	/// <summary>
	/// Toggles on timeScale. Pausing enlarges the pause button, moves it to the centre and shows
	/// the whistle and back buttons.
	/// </summary>
	private void doPause() {
		if( Time.timeScale == 1f ) {
			Time.timeScale = 0f;
			pauseButon.transform.localScale = new Vector3( 0.3f, 0.3f, 0.3f );
			pauseButon.transform.position = new Vector3( 0f, 2f, -2f );
			whistle.SetActive( true );
			back.SetActive( true );
		} else {
			unPause();
		}
	}
}
