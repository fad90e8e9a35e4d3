using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("AISteering/Formation Objects")]
public class AISteering_FormationObject : MonoBehaviour
{
    public List<AISteering_FollowFormationObject> formationFollowers;
    public List<Transform> formationPoints;

    // Enters a character into the Formation and returns its position
    public Transform EnterFormation(AISteering_FollowFormationObject follower)
    {
        // Followers sit in the same index order as the slots, so the follower count is the first
        // free slot.
        int openSlot = formationFollowers.Count;
        if (openSlot < formationPoints.Count)
        {
            // Add follower to formation list
            formationFollowers.Add(follower);
            return formationPoints[openSlot];
        }
        UDebug.LogError("All formation points assigned to " + gameObject.name);
        return null;
    }

    // Removes a follower from the formation list
    public void LeaveFormation(AISteering_FollowFormationObject followerToBeRemoved)
    {
        // checks if the follower is in the formation
        if (formationFollowers.Contains(followerToBeRemoved))
        {
            // Get position of follower
            var followerToBeRemovedIndex = formationFollowers.IndexOf(followerToBeRemoved);

            // remove follower from list
            formationFollowers.RemoveAt(followerToBeRemovedIndex);

            // Reset positions of others, maintains the original parralel line
            for (var i = followerToBeRemovedIndex; i < formationFollowers.Count; i++)
            {
                formationFollowers[i].ResetFormationPosition(formationPoints[i]);
            }
        }
        else
        {
            UDebug.LogError(followerToBeRemoved.gameObject.name + " tried to leave formation: " + gameObject.name +
                            "but the agent \ndoes not belong to this formation");
        }
    }

    private void Start()
    {
        // The lists are rebuilt here, so any values set in the inspector are thrown away.
        formationPoints = new List<Transform>();
        formationFollowers = new List<AISteering_FollowFormationObject>();

        // Work out the formation points.
        var emptyChildObjects = GetComponentsInChildren<Transform>();

        // GetComponentsInChildren also returns this object's own Transform and every nested
        // descendant. Only the object itself is skipped.
        for (var i = 0; i < emptyChildObjects.Length; i++)
        {
            if (emptyChildObjects[i] != transform)
            {
                formationPoints.Add(emptyChildObjects[i]);
            }
        }
    }
}
