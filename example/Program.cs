// Does the engine's part, which Unity and its scene would do: builds the table, runs the frames and takes
// the player's taps and drags as typed commands, one a line. An argument sets menu.platformVersion.
using System;
using System.Globalization;
using UnityEngine;

// The first argument must be an integer, or int.Parse throws; it is set before build, whose
// closing frame is the first to run any script, and any further arguments are ignored.
if( args.Length > 0 ) {
	menu.platformVersion = int.Parse( args[0] );
}
table.build();
string line;
while( ( line = Console.ReadLine() ) != null ) {
	table.run( line );
}

public static class table {
	// what the scene holds, with the names and tags that the scripts look up
	public static void build () {
		Camera.main = make( "camera", null, 0f, 9.2f, -24.4f ).AddComponent<Camera>();
		GameObject playField = make( "table", null, 0f, 0f, 0f );
		GameObject settings = make( "settings", null, 0f, 2f, 0f );
		box( settings, 16f, 0.1f, 9f );
		// Twelve buttons in two rows of six: column i % 6 gives x = -6 + 2.4 × column, and the
		// first six sit at z 3, the rest at 1.5, e.g. "start" (i 9) lands at x 1.2, z 1.5.
		string[] buttons = { "on", "off", "1play", "2play", "goal1", "goal3", "goal5", "easy", "hard", "start", "more", "www" };
		for( int i = 0; i < buttons.Length; i++ ) {
			// As children of settings these go inactive with it, and GameObject.Find, which
			// returns only active objects, then stops finding them.
			button( buttons[i], settings, -6f + ( i % 6 ) * 2.4f, i < 6 ? 3f : 1.5f ).AddComponent<SpriteRenderer>();
		}
		string[] kits = { "p1Top", "p1Bot", "p2Top", "p2Bot" };
		for( int i = 0; i < kits.Length; i++ ) {
			button( kits[i], settings, -6f + i * 2.4f, -1.5f ).AddComponent<Renderer>();
		}
		box( make( "pause", null, -6.9f, 1.2f, 2.3f ), 1f, 0.2f, 1f );
		button( "whistle", null, -2.5f, -2f );
		button( "back", null, 2.5f, -2f );
		
		GameObject scoreBoard = make( "scoreboard", null, 0f, 3f, 0f );
		score board = scoreBoard.AddComponent<score>();
		board.t1S = new GameObject[5];
		board.t2S = new GameObject[5];
		for( int i = 0; i < 5; i++ ) {
			board.t1S[i] = make( "t1S" + i, scoreBoard, -0.3f, 3f, 0f );
			board.t2S[i] = make( "t2S" + i, scoreBoard, 0.3f, 3f, 0f );
		}
		
		GameObject ballObject = make( "ball", null, 0f, 0.2f, 0f );
		box( ballObject, 0.4f, 0.4f, 0.4f );
		ballObject.AddComponent<Rigidbody>();
		// ball uses its Rigidbody and these two fields when a goal is scored, so all are set here;
		// it starts inactive, so it neither moves nor collides until turned on.
		ball b = ballObject.AddComponent<ball>();
		b.settings = settings;
		b.scoreBoard = board;
		ballObject.SetActive( false );
		// These are the goal triggers: ball.OnTriggerEnter counts the one at +x for team1 and the
		// one at -x for team2.
		box( make( "netLeft", null, -7.3f, 0.5f, 0f ), 0.6f, 2f, 2f ).isTrigger = true;
		box( make( "netRight", null, 7.3f, 0.5f, 0f ), 0.6f, 2f, 2f ).isTrigger = true;
		
		GameObject team1 = make( "team1", null, 0f, 0f, 0f );
		GameObject team2 = make( "team2", null, 0f, 0f, 0f );
		rod( "row1", team1, -6f, 1, ballObject );
		rod( "row6", team2, -3.6f, 3, ballObject );
		rod( "row2", team1, -1.2f, 2, ballObject );
		rod( "row5", team2, 1.2f, 2, ballObject );
		rod( "row3", team1, 3.6f, 3, ballObject );
		rod( "row4", team2, 6f, 1, ballObject );
		
		menu m = make( "menu", null, 0f, 0f, 0f ).AddComponent<menu>();
		m.playField = playField;
		m.settings = settings;
		m.ball = ballObject;
		m.soundOn = GameObject.Find( "on" );
		m.soundOff = GameObject.Find( "off" );
		m.play1 = GameObject.Find( "1play" );
		m.play2 = GameObject.Find( "2play" );
		m.goal1 = GameObject.Find( "goal1" );
		m.goal3 = GameObject.Find( "goal3" );
		m.goal5 = GameObject.Find( "goal5" );
		m.levelEasy = GameObject.Find( "easy" );
		m.levelHard = GameObject.Find( "hard" );
		m.pauseButon = GameObject.Find( "pause" );
		m.whistle = GameObject.Find( "whistle" );
		m.back = GameObject.Find( "back" );
		m.tops = textures( "top", 19 );
		m.bots = textures( "bot", 9 );
		m.stripes = textures( "stripe", 10 );
		// A single frame sends Awake, Start and the first Update to every script, so all have
		// started before the first command is read.
		Engine.Frame();
	}
	
	public static void run( string line ) {
		string[] words = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
		GameObject go = words.Length > 1 ? find( words[1] ) : null;
		if( words.Length == 0 ) {
			return;
		} else if( words[0] == "click" && go != null ) {
			Input.mousePosition = screen( go );
			Input.mouseUp = true;
			Engine.Frame();
		} else if( words[0] == "drag" && go != null && words.Length == 4 ) {
			drag( go, number( words[2] ), number( words[3] ) );
		} else if( words[0] == "kick" && words.Length == 3 ) {
			find( "ball" ).GetComponent<Rigidbody>().velocity = new Vector3( number( words[1] ), 0f, number( words[2] ) );
		} else if( words[0] == "wait" && words.Length == 2 ) {
			// Seconds become whole frames by rounding, e.g. wait 0.5 gives 30 frames of 1/60 s; a
			// value under half a frame, a negative one or one that fails to parse runs none.
			for( int i = (int)Math.Round( number( words[1] ) / Engine.frameTime ); i > 0; i-- ) {
				Engine.Frame();
			}
		} else if( words[0] == "show" && go != null ) {
			show( go );
		} else {
			Console.WriteLine( "? click NAME | drag NAME DX DY | kick VX VZ | wait SECONDS | show NAME" );
		}
	}
	
	/// <summary>
	/// Unlike GameObject.Find, this also returns inactive objects, and a name used more than once,
	/// such as shirt, gives the first one made.
	/// </summary>
	public static GameObject find( string name ) {
		return Engine.objects.Find( o => o.name == name );
	}
	
	// a finger (the mouse on platform 2) pressed on the object, moved over ten frames and lifted
	static void drag( GameObject go, float dx, float dy ) {
		Vector2 from = screen( go );
		Vector2 step = new Vector2( dx / 10f, dy / 10f );
		// Twelve frames: frame 0 presses at the start with no movement, frames 1 to 10 each move a
		// tenth of the way, and frame 11 lifts at the end, e.g. dy 5 moves 0.5 a frame.
		for( int i = 0; i <= 11; i++ ) {
			Vector2 at = new Vector2( from.x + step.x * Math.Min( i, 10 ), from.y + step.y * Math.Min( i, 10 ) );
			bool moved = i > 0 && i < 11;
			if( menu.platformVersion == 2 ) {
				Input.mousePosition = at;
				Input.mouseDown = i == 0;
				Input.mouseHeld = i < 11;
				Input.mouseUp = i == 11;
				Input.mouseDelta = moved ? step : new Vector2();
			} else {
				TouchPhase phase = i == 0 ? TouchPhase.Began : moved ? TouchPhase.Moved : TouchPhase.Ended;
				Input.touches = new Touch[] { new Touch { phase = phase, position = at, deltaPosition = moved ? step : new Vector2() } };
			}
			Engine.Frame();
		}
	}
	
	static void show( GameObject go ) {
		string text = go.name + ( go.activeInHierarchy ? " active" : " inactive" ) + " at " + go.transform.position;
		SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
		if( sprite != null ) {
			text += ", colour " + sprite.color;
		}
		Renderer look = go.GetComponent<Renderer>();
		if( look != null ) {
			text += ", colour " + look.material.color + ", texture " + ( look.material.mainTexture == null ? "none" : look.material.mainTexture.name );
		}
		Camera view = go.GetComponent<Camera>();
		if( view != null ) {
			text += ", colour " + view.backgroundColor;
		}
		Rigidbody body = go.GetComponent<Rigidbody>();
		if( body != null ) {
			text += ", velocity " + body.velocity + ", spin " + body.angularVelocity;
		}
		AudioSource source = go.GetComponent<AudioSource>();
		if( source != null && source.clip != null ) {
			text += ", played " + source.clip.name;
		}
		Console.WriteLine( text );
	}
	
	static void rod( string name, GameObject team, float x, int figures, GameObject ballObject ) {
		GameObject go = make( name, team, x, 0.5f, 0f );
		box( go, 0.4f, 1f, figures * 1.2f );
		go.AddComponent<Rigidbody>();
		go.AddComponent<AudioSource>();
		moveRow row = go.AddComponent<moveRow>();
		row.ball = ballObject;
		// Half the rod's length is 0.6 per figure, so the limit plus half the length is always
		// 2.9, e.g. three figures give a 3.6-long rod with limits ±1.1, one figure a 1.2-long rod
		// with ±2.3.
		row.limitTop = 2.9f - 0.6f * figures;
		row.limitBot = -row.limitTop;
		// Each figure gets four parts in the order shirt, shorts, arm, neck, and only shirt and
		// shorts carry the team's p1 or p2 tag, e.g. three figures make twelve parts, three with
		// each tag.
		string kit = team.name == "team1" ? "p1" : "p2";
		string[] tags = { kit + "Top", kit + "Bot", "arm", "neck" };
		string[] parts = { "shirt", "shorts", "arm", "neck" };
		for( int i = 0; i < figures * 4; i++ ) {
			GameObject part = make( parts[i % 4], go, x, 0.5f, 0f );
			part.tag = tags[i % 4];
			part.AddComponent<Renderer>();
		}
	}
	
	static GameObject button( string name, GameObject parent, float x, float z ) {
		GameObject go = make( name, parent, x, 2.2f, z );
		box( go, 1f, 0.2f, 1f );
		return go;
	}
	
	static GameObject make( string name, GameObject parent, float x, float y, float z ) {
		GameObject go = new GameObject( name );
		go.transform.parent = parent == null ? null : parent.transform;
		go.transform.position = new Vector3( x, y, z );
		return go;
	}
	
	static Collider box( GameObject go, float x, float y, float z ) {
		Collider c = go.AddComponent<Collider>();
		c.size = new Vector3( x, y, z );
		return c;
	}
	
	static Texture[] textures( string name, int count ) {
		Texture[] all = new Texture[count];
		for( int i = 0; i < count; i++ ) {
			all[i] = new Texture { name = name + i };
		}
		return all;
	}
	
	/// <summary>
	/// The third coordinate of the screen point is the height, which is dropped, e.g. an object at
	/// (1.2, 2.2, 3) gives (1.2, 3).
	/// </summary>
	static Vector2 screen( GameObject go ) {
		Vector3 p = Camera.main.WorldToScreenPoint( go.transform.position );
		return new Vector2( p.x, p.y );
	}
	
	/// <summary>
	/// The invariant culture makes "0.5" read the same under any locale; text that fails to parse
	/// gives 0.
	/// </summary>
	static float number( string text ) {
		float value;
		float.TryParse( text, NumberStyles.Float, CultureInfo.InvariantCulture, out value );
		return value;
	}
}
