/*
 * Shows each team's score with five markers, placed from the static scores in menu.
 */
using UnityEngine;

public class score : MonoBehaviour {
	public GameObject[] t1S;
	public GameObject[] t2S;
	
	// Use this for initialization
	void Start () {
		doScore();
	}
	
	/// <summary>
	/// Marker i counts as scored when the score exceeds i, and is then shifted 1 unit in z. For
	/// example, team 1's marker 0 sits at -0.95 when scored and at 0.05 otherwise.
	/// </summary>
	public void doScore() {
		for( int i=0;i<5;i++ ) {
			if( menu.team1Score > i ) {
				t1S[i].transform.position = new Vector3( t1S[i].transform.position.x, t1S[i].transform.position.y, -1.2f + ((i+1f)/4f) );
			} else {
				t1S[i].transform.position = new Vector3( t1S[i].transform.position.x, t1S[i].transform.position.y, -0.2f + ((i+1f)/4f) );
			}
		}
		for( int i=0;i<5;i++ ) {
			if( menu.team2Score > i ) {
				t2S[i].transform.position = new Vector3( t2S[i].transform.position.x, t2S[i].transform.position.y, 1.2f - ((i+1f)/4f) );
			} else {
				t2S[i].transform.position = new Vector3( t2S[i].transform.position.x, t2S[i].transform.position.y, 0.2f - ((i+1f)/4f) );
			}
		}
	}
}
