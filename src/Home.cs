/*
 * Scores a point when the current flag holder enters this base, then resets the match.
 */
using UnityEngine;

public class Home : MonoBehaviour {

    public CTFManager manager;
    public Teams thisTeam;

    void OnTriggerEnter2D(Collider2D col)
    {
        if(this.manager.currentHolder == col.gameObject)
        {
            // Entering a Blue base credits the red score, and any other base credits blue.
            if (this.thisTeam == Teams.Blue)
            {
                manager.redTeamScore++;
                manager.redTeamCounter.text = "" + manager.redTeamScore;

            }
            else
            {
                manager.blueTeamScore++;
                manager.blueTeamCounter.text = "" + manager.blueTeamScore;
            }
            this.manager.Reset();
        }
    }

}
