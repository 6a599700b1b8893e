/*
 * Moves a match on after a goal: the trigger callback counts it for a team by which side of the
 * table the net is on. Then it either recentres the ball with a small random push, or, once a team
 * reaches the goals needed, hides the ball, shows the settings and sets the time scale to zero.
 */
using UnityEngine;

public class ball : MonoBehaviour {
	public GameObject settings;
	public score scoreBoard;
	
	public void nextBall() {
		scoreBoard.doScore();
		// Only x and z go back to the centre; the height is kept.
		transform.position = new Vector3( 0f, transform.position.y, 0f );
		rigidbody.velocity = new Vector3( Random.Range( -0.5f, 0.5f ), 0f, Random.Range( -0.5f, 0.5f ) );
		rigidbody.angularVelocity = new Vector3( 0f, 0f, 0f );
	}
	
	public void backToSettings() {
		scoreBoard.doScore();
		gameObject.SetActive( false );
		settings.SetActive( true );
		Camera.main.transform.position = new Vector3( 0f, 9.2f, -24.4f );
		Camera.main.backgroundColor = new Color32( 22, 154, 55, 207 );
		Time.timeScale = 0f;
		
		switch( menu.platformVersion ) {
			case 0:
			case 3: {
				if( menu.googleInterReady ) {
					GoogleMobileAd.ShowInterstitialAd();
				}
			}
			break;
		}
	}
	
	// team1 scores in the goal at +x, team2 in the goal at -x
	void OnTriggerEnter( Collider goal ) {
		if( goal.transform.position.x > 0f ) {
			menu.team1Score += 1;
		} else {
			menu.team2Score += 1;
		}
		if( menu.team1Score >= menu.goalsReqd || menu.team2Score >= menu.goalsReqd ) {
			backToSettings();
		} else {
			nextBall();
		}
	}
}
