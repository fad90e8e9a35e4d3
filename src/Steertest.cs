/*
 * Sets up a single steering group when the scene starts. Every GameObject in ATeam is registered
 * with the shared SteeringManager at size 1 in group 0. Each is then given wander, flocking,
 * containment and obstacle-avoidance behaviours and, if an area is set, bounded by that one
 * containment area. Each listed obstacle Transform and the optional Target are passed to the
 * manager, built from their position and forward at start time.
 */
using UnityEngine;
using System.Collections.Generic;

public class Steertest : MonoBehaviour
{
    public Transform Target;
    public Summoner.SteeringContainmentArea area;

    public List<GameObject> ATeam = new List<GameObject>();
    public List<Transform> obstacleList = new List<Transform>();

    // Use this for initialization
    void Start()
    {
        foreach(GameObject Ship in ATeam)
        {
            Summoner.SteeringManager.instance.AddSteerObject(Ship, 1f, 0);
        }

        // Behaviours are added in a second pass, so every ship is already registered when its
        // behaviours are attached.
        for(int i=0;i< ATeam.Count; i++)
        {
			Summoner.SteeringManager.instance.AddSteerBehaviour(ATeam[i], Summoner.SteerType.Wander, 0.3f);
			Summoner.SteeringManager.instance.AddSteerBehaviour(ATeam[i], Summoner.SteerType.Flocking, 0.7f);
			Summoner.SteeringManager.instance.AddSteerBehaviour(ATeam[i], Summoner.SteerType.Containment, 1f);
			Summoner.SteeringManager.instance.AddSteerBehaviour(ATeam[i], Summoner.SteerType.ObstacleAvoidance, 0.7f);
		}

        if (area != null)
        {
            foreach (GameObject Ship in ATeam)
            {
                Summoner.SteeringManager.instance.SetContainmentArea(area, Ship);
            }
        }

        foreach(Transform Obstacle in obstacleList)
        {
            Summoner.SteeringManager.instance.AddObstacle(new Summoner.Obstacle(Obstacle.GetInstanceID(), Obstacle.name, Obstacle.position, Obstacle.forward, 0));
        }

        if (Target != null)
        {
            Summoner.SteeringObject TargetObj = new Summoner.SteeringObject(Target.GetInstanceID(), Target.name, Target.position, Target.forward, 0);
            Summoner.SteeringManager.instance.SetTarget(TargetObj, 0);
        }
    }
}
