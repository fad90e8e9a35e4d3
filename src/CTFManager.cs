/*
 * Directs the two robot teams in a capture-the-flag match by retargeting each robot's
 * AISteering_Seek and AISteering_FollowLeader components. Flag calls CapturedFlag and FlagStolen
 * as the flag changes hands, and Home calls Reset after a score. currentHolder is shared with
 * Home, which uses it to decide whether a robot entering a base carries the flag.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CTFManager : MonoBehaviour {

    public GameObject BlueHome;
    public List<GameObject> blueTeam;
    public Text blueTeamCounter;
    public int blueTeamScore;
    /// <summary>
    /// Set by CapturedFlag and cleared by Reset; Home compares arriving objects against it.
    /// </summary>
    public GameObject currentHolder;
    public Teams currentTeam;
    public GameObject Flag;
    public GameObject RedHome;
    public List<GameObject> redTeam;
    public Text redTeamCounter;
    public int redTeamScore;

    /// <summary>
    /// The capturer seeks its own team's home, and every teammate follows it as leader.
    /// </summary>
    public void CapturedFlag(GameObject capturer, Teams t)
    {
        this.currentHolder = capturer;
        if (t == Teams.Blue)
        {
            capturer.GetComponent<AISteering_Seek>().target = this.BlueHome.transform;
            this.SetLeader(capturer, this.blueTeam);
        }
        else
        {
            capturer.GetComponent<AISteering_Seek>().target = this.RedHome.transform;
            this.SetLeader(capturer, this.redTeam);
        }
    }

    /// <summary>
    /// Sends every robot of the team that lost the flag back to seeking the flag object.
    /// </summary>
    public void FlagStolen(Teams oldTeam)
    {
        if (oldTeam == Teams.Blue)
        {
            foreach (GameObject robot in this.blueTeam)
            {
                robot.GetComponent<AISteering_Seek>().target = this.Flag.transform;
            }
        }
        else
        {
            foreach (GameObject robot2 in this.redTeam)
            {
                robot2.GetComponent<AISteering_Seek>().target = this.Flag.transform;
            }
        }
    }

    /// <summary>
    /// Moves the flag to a new spot and returns both teams to plain flag-seeking with no leader.
    /// </summary>
    public void Reset()
    {
        this.Flag.GetComponent<Flag>().Reset();
        this.currentHolder = null;
        foreach (GameObject robot in this.blueTeam)
        {
            robot.GetComponent<AISteering_Seek>().target = this.Flag.transform;
            robot.GetComponent<AISteering_FollowLeader>().RemoveLeader();
        }
        foreach (GameObject robot2 in this.redTeam)
        {
            robot2.GetComponent<AISteering_Seek>().target = this.Flag.transform;
            robot2.GetComponent<AISteering_FollowLeader>().RemoveLeader();
        }
    }

    private void SetLeader(GameObject Leader, List<GameObject> team)
    {
        foreach (GameObject robot in team)
        {
            // Skipping the leader keeps the capturer from being told to follow itself.
            if (Leader != robot)
            {
                robot.GetComponent<AISteering_FollowLeader>().SetLeader(Leader);
            }
        }
    }
}
