/*
 * Tracks which team holds the flag and reports captures and steals to CTFManager.
 */
using UnityEngine;
using System;

public class Flag : MonoBehaviour {

    bool captured;
    GameObject capturer;
    string currentTeam;
    public CTFManager manager;

    /// <summary>
    /// Only the exact name "Red" maps to Red; any other name, null included, maps to Blue.
    /// </summary>
    Teams GetTeamFromString(string teamName)
    {
        if (teamName == "Red")
            return Teams.Red;
        else
            return Teams.Blue;
    }

    /// <summary>
    /// Team identity comes from the colliding object's name, which is stored in currentTeam. A
    /// touch from the holding team changes nothing. A touch from another team first reports a steal
    /// for the old team, then passes the flag to the new capturer.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Player")
        {
            if (capturer != null && currentTeam != col.name)
            {
                manager.FlagStolen(GetTeamFromString(currentTeam));
            }
            if ((captured && col.name != currentTeam) || !captured)
            {
                captured = true;
                currentTeam = col.name;
                capturer = col.gameObject;
                manager.CapturedFlag(col.gameObject, GetTeamFromString(currentTeam));
            }
        }
    }

    public void Reset()
    {
        captured = false;
        currentTeam = null;
        capturer = null;
        // Places the flag at a random point within 10 units of the world origin.
        transform.position = UnityEngine.Random.insideUnitCircle * 10f;
    }

    // Update is called once per frame
    void Update ()
    {
        if (captured)
        {
            // While captured, the flag follows its carrier each frame.
            transform.position = capturer.transform.position;
        }
    }
}
