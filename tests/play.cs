/*
 * Checks the game by resetting its static state through reflection, rebuilding the scene with
 * table.build and feeding it text commands. Each test calls start with a platform number, then run
 * with lines such as click, wait, kick or drag. It then reads objects back through table.find and
 * the static fields of menu. Console output is captured for each test, so the printed open and ad
 * lines can be compared exactly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

// one test for each thing the game does, then the rules that they rest on; driven through the example's table
public class play {
	/// <summary>
	/// Starts empty for each test, because xUnit builds a new instance of the class for every Fact;
	/// the ad classes and the link opening write their lines here.
	/// </summary>
	StringWriter output = new StringWriter();
	
	public play () {
		// Settings survive start (see the first two tests), so removing this file keeps one test's
		// choices from reaching the next.
		File.Delete( "playerprefs.txt" );
		Console.SetOut( output );
	}
	
	// a new start of the game: every static field as the program starts with it (the static constructors
	// run again), then the table built
	static void start( int platform ) {
		// Open generic types are skipped, since their static fields cannot be read or set without
		// type arguments.
		foreach( Type type in typeof( menu ).Assembly.GetTypes().Where( t => !t.ContainsGenericParameters ) ) {
			foreach( FieldInfo field in type.GetFields( BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic ) ) {
				// Constants and readonly fields are left alone; every other static is set to null,
				// which gives value-type fields their default, so fields with no initializer also
				// return to their starting value.
				if( !field.IsLiteral && !field.IsInitOnly ) {
					field.SetValue( null, null );
				}
			}
			if( type.TypeInitializer != null ) {
				// A dynamic method owned by the type, with visibility checks skipped, emits a
				// direct call to the static constructor, so its field initializers run again after
				// the wipe above.
				DynamicMethod init = new DynamicMethod( "init", null, null, type, true );
				ILGenerator code = init.GetILGenerator();
				code.Emit( OpCodes.Call, type.TypeInitializer );
				code.Emit( OpCodes.Ret );
				init.Invoke( null, null );
			}
		}
		// Set after the wipe, which would clear it, and before build; the tests use 0 for ad
		// builds, 2 for mouse dragging and 4 for a store link.
		menu.platformVersion = platform;
		table.build();
	}
	
	static void run( params string[] lines ) {
		foreach( string line in lines ) {
			table.run( line );
		}
	}
	
	static Transform at( string name ) {
		return table.find( name ).transform;
	}
	
	static void lit( string chosen, params string[] others ) {
		// Alpha is scaled to 0–255 and rounded to absorb float error: the chosen button must be
		// fully opaque and each other button must sit at 55.
		Assert.Equal( 255f, Math.Round( table.find( chosen ).GetComponent<SpriteRenderer>().color.a * 255f ) );
		foreach( string other in others ) {
			Assert.Equal( 55f, Math.Round( table.find( other ).GetComponent<SpriteRenderer>().color.a * 255f ) );
		}
	}
	
	static void kit( string button, string texture, Color colour, Texture cloth ) {
		Assert.Equal( texture, table.find( button ).GetComponent<Renderer>().material.mainTexture.name );
		// Every object tagged with the button's name must carry the same colour and cloth texture;
		// null means plain colour with no stripes.
		foreach( GameObject part in GameObject.FindGameObjectsWithTag( button ) ) {
			Assert.Equal( colour, part.GetComponent<Renderer>().material.color );
			Assert.Equal( cloth, part.GetComponent<Renderer>().material.mainTexture );
		}
	}
	
	[Fact]
	public void chosenSettingsAreLitAndKeptAcrossRestarts () {
		start( 1 );
		run( "click off", "click 2play", "click goal5", "click hard" );
		// The second pass runs after a fresh start, so the same checks prove that the choices were
		// saved and reloaded.
		for( int i = 0; i < 2; i++ ) {
			lit( "off", "on" );
			lit( "2play", "1play" );
			lit( "goal5", "goal1", "goal3" );
			lit( "hard", "easy" );
			Assert.Equal( 0f, AudioListener.volume );
			Assert.Equal( 2, menu.players );
			Assert.Equal( 5, menu.goalsReqd );
			Assert.Equal( 1, menu.difficulty );
			start( 1 );
		}
	}
	
	[Fact]
	public void kitColoursFollowTheButtonsAndAreKept () {
		start( 1 );
		run( "click p1Top", "click p2Bot" );
		start( 1 );
		kit( "p1Top", "top2", Color.green, null );
		kit( "p2Bot", "bot8", new Color32( 255, 153, 0, 255 ), null );
	}
	
	[Fact]
	public void kitColoursTurnToStripesThenWrapPastTheLast () {
		start( 1 );
		for( int i = 0; i < 6; i++ ) {
			run( "click p2Top" );
		}
		// Six clicks from the starting kit reach top9, which turns white with the first stripes
		// texture; ten more wrap back to top0, plain white.
		kit( "p2Top", "top9", Color.white, table.find( "menu" ).GetComponent<menu>().stripes[0] );
		for( int i = 0; i < 10; i++ ) {
			run( "click p2Top" );
		}
		kit( "p2Top", "top0", Color.white, null );
		for( int i = 0; i < 9; i++ ) {
			run( "click p1Bot" );
		}
		kit( "p1Bot", "bot0", Color.white, null );
	}
	
	[Fact]
	public void moreOpensTheBuildsStoreAndWwwTheSite () {
		start( 4 );
		run( "click more", "click www" );
		// Both lines arrive in click order, each ending with a newline.
		Assert.Equal( "open https://www.amazon.com/gp/mas/dl/android?p=com.bralavex.tableFootball&showAll=1\nopen http://www.bralavex.example\n", output.ToString() );
	}
	
	[Fact]
	public void startServesTheBallOnTheTable () {
		start( 1 );
		run( "click start", "wait 0.5" );
		Assert.Equal( 0, menu.team1Score + menu.team2Score );
		Assert.Equal( 0.05f, at( "t1S0" ).position.z, 3 );
		Assert.False( table.find( "settings" ).activeSelf );
		Assert.True( table.find( "ball" ).activeSelf );
		// The serve lands within 0.3 of the centre but never exactly on it.
		Assert.InRange( at( "ball" ).position.x, -0.3f, 0.3f );
		Assert.NotEqual( 0f, at( "ball" ).position.x );
		Assert.Equal( -4.4f, Camera.main.transform.position.z );
		// The camera's aspect is twice the screen's ratio: 1920/1080 × 2 ≈ 3.556.
		Assert.Equal( 1920f / 1080f * 2f, Camera.main.aspect, 3 );
	}
	
	[Fact]
	public void pauseTogglesAndWhistleOrBackGoOn () {
		start( 1 );
		run( "click start", "click pause" );
		Assert.Equal( 0f, Time.timeScale );
		Assert.True( table.find( "whistle" ).activeSelf && table.find( "back" ).activeSelf );
		run( "click pause" );
		Assert.Equal( 1f, Time.timeScale );
		Assert.False( table.find( "whistle" ).activeSelf );
		// After a kick, pausing and blowing the whistle resumes play and puts the ball back within
		// 0.1 of the centre.
		run( "kick 3 0", "wait 0.5", "click pause", "click whistle" );
		Assert.Equal( 1f, Time.timeScale );
		Assert.InRange( at( "ball" ).position.x, -0.1f, 0.1f );
		run( "click pause", "click back" );
		Assert.Equal( 0f, Time.timeScale );
		Assert.True( table.find( "settings" ).activeSelf );
		Assert.False( table.find( "ball" ).activeSelf );
		Assert.Equal( -24.4f, Camera.main.transform.position.z );
	}
	
	[Fact]
	public void aDraggedRodSlidesWithinItsLimitsAndSpins () {
		start( 1 );
		run( "click start", "drag row2 1 1" );
		Assert.Equal( 1f, at( "row2" ).position.z, 3 );
		Assert.True( at( "row2" ).GetComponent<Rigidbody>().angularVelocity.z < 0f );
		// Asking for −9 stops the rod at its limit of −1.7.
		run( "drag row2 0 -9" );
		Assert.Equal( -1.7f, at( "row2" ).position.z, 3 );
		Assert.Empty( GameObject.FindGameObjectsWithTag( "neck" ) );
	}
	
	[Fact]
	public void onPlatform2TheMouseDragsARod () {
		start( 2 );
		run( "click start", "drag row1 1 1" );
		Assert.Equal( 1f, at( "row1" ).position.z, 3 );
		Assert.True( at( "row1" ).GetComponent<Rigidbody>().angularVelocity.z < 0f );
		Assert.NotEmpty( GameObject.FindGameObjectsWithTag( "arm" ) );
	}
	
	// where team2's goalie stands after a second with the ball still before it
	static float goalie( string level, float ballX, float ballZ ) {
		start( 1 );
		run( "click " + level, "click start" );
		// The ball is pinned with zero velocity so the goalie has one second to track it.
		at( "ball" ).position = new Vector3( ballX, 0.2f, ballZ );
		at( "ball" ).GetComponent<Rigidbody>().velocity = new Vector3();
		run( "wait 1" );
		return at( "row4" ).position.z;
	}
	
	[Fact]
	public void theComputerPlaysTeam2 () {
		float easy = goalie( "easy", 4.5f, 0.8f );
		Assert.InRange( goalie( "hard", 4.5f, 0.8f ), 0.75f, 0.85f );
		Assert.True( Math.Abs( easy - 0.8f ) > 0.1f );
		// Reads row4 from the hard match, since that goalie call ran last.
		Assert.True( at( "row4" ).GetComponent<Rigidbody>().angularVelocity.z < 0f );
	}
	
	[Fact]
	public void aGoalieKeptTouchingTheBallStepsAside () {
		// At x 6 the ball presses on the goalie, which moves away from 0.6 to somewhere between 0
		// and 0.3.
		Assert.InRange( goalie( "hard", 6f, 0.6f ), 0f, 0.3f );
	}
	
	[Fact]
	public void aGoalCountsMovesAMarkerAndServesAgain () {
		start( 1 );
		run( "click start", "kick 8 0", "wait 1" );
		Assert.Equal( 1, menu.team1Score );
		// After one goal, team1's first marker has moved from 0.05 to −0.95.
		Assert.Equal( -0.95f, at( "t1S0" ).position.z, 3 );
		Assert.Equal( 0.3f, at( "t1S1" ).position.z, 3 );
		Assert.InRange( at( "ball" ).position.x, -0.3f, 0.3f );
		run( "kick -8 0", "wait 1" );
		Assert.Equal( 1, menu.team2Score );
		Assert.Equal( 0.95f, at( "t2S0" ).position.z, 3 );
	}
	
	[Fact]
	public void theMatchEndsAtTheGoalsToWinAndNotBefore () {
		start( 1 );
		run( "click goal3", "click start", "kick 8 0", "wait 1", "kick 8 0", "wait 1" );
		Assert.True( table.find( "ball" ).activeSelf );
		Assert.Equal( 1f, Time.timeScale );
		run( "kick 8 0", "wait 1" );
		Assert.Equal( 3, menu.team1Score );
		Assert.False( table.find( "ball" ).activeSelf );
		Assert.True( table.find( "settings" ).activeSelf );
		Assert.Equal( 0f, Time.timeScale );
	}
	
	[Fact]
	public void aFastBallOnARodPlaysAKickSound () {
		start( 1 );
		// A slow kick leaves row2 silent; a fast one gives row1 a clip whose name starts with
		// kick.
		run( "click start", "kick -1 0", "wait 1" );
		Assert.Null( table.find( "row2" ).GetComponent<AudioSource>().clip );
		run( "kick -6 0", "wait 1" );
		Assert.StartsWith( "kick", table.find( "row1" ).GetComponent<AudioSource>().clip.name );
	}
	
	[Fact]
	public void adsShowOnTheAdBuilds () {
		start( 0 );
		Assert.Equal( "ad: banner shown\n", output.ToString() );
		// The interstitial is not ready 6.5 seconds after the match starts and is ready one second
		// later; after it is shown, the next load takes between 29.5 and 30.5 seconds.
		run( "wait 8", "click goal5", "click 2play", "click start", "wait 6.5" );
		Assert.EndsWith( "ad: banner hidden\n", output.ToString() );
		Assert.False( menu.googleInterReady );
		run( "wait 1" );
		Assert.True( menu.googleInterReady );
		run( "click pause", "click back" );
		Assert.EndsWith( "ad: interstitial shown\n", output.ToString() );
		run( "click start", "wait 29.5" );
		Assert.False( menu.googleInterReady );
		run( "wait 1" );
		Assert.True( menu.googleInterReady );
	}
}
