using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[AddComponentMenu("AISteering/Path")]
public class AISteering_Path : MonoBehaviour
{
    // Path Properties
    public float pathRadius;
    public List<Vector3> localPathNodes = new List<Vector3>();
    public List<Vector3> pathNodes = new List<Vector3>();
    public PathTypes pathType;

    // Get Functions
    public int GetLength() { return pathNodes.Count; }

    // Gets the next node to head towards based on the type of path
    public int GetNextPathNode(int currentNode, int direction)
    {
        int returnValue = currentNode;
        if (currentNode < (localPathNodes.Count - 1))
        {
            // Before the end of the list the index steps by direction, which Return paths set to
            // -1 on the way back.
            returnValue = currentNode + direction;
        }
        else if (currentNode >= (localPathNodes.Count - 1))
        {
            // Loops all one way
            if(pathType == PathTypes.OneWay)
            {
                // A OneWay path stays on the last node.
                returnValue = localPathNodes.Count-1;
            }
            else if(pathType == PathTypes.Loop)
            {
                returnValue = 0;
            }

            if (pathType == PathTypes.Return)
                returnValue = localPathNodes.Count - 2;
        }

        if (returnValue < 0)
            return 0;
        if (returnValue > localPathNodes.Count-1)
            return localPathNodes.Count-1;
        return returnValue;
    }

    // Returns the path nodes in world space
    public Vector3[] GetPathNodeArray()
    {
        // pathNodes is rebuilt in world space, so it becomes stale if the path's transform moves
        // afterwards.
        pathNodes = new List<Vector3>(localPathNodes.Count);

        for (var i = 0; i < localPathNodes.Count; i++)
        {
                pathNodes.Add(transform.TransformPoint(localPathNodes[i]));
        }
        return pathNodes.ToArray();
    }
}
