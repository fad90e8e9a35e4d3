using System;
using UnityEngine;

[AddComponentMenu("AISteering/Behaviours/Individual/Path Following")]
[RequireComponent(typeof(AISteering_Vehicle))]
public class AISteering_PathFollow : MonoBehaviour
{
    public bool arrivalBehaviour;

    public float arrivalDistance;

    // Components
    public AISteering_Path path;

    // Variables
    private int _currentNode;

    //Used for internal caculations
    private int _direction = 1;
    private Vector3 _d_velocity;
    private float _dist;
    private Vector3[] _pathNodes;
    private Vector3 _position;
    private Vector3 _targetNode;
    private AISteering_Vehicle _vehicle;

    // Helper Variables
    [Range(0f, 1f)]
    public float weighting = 1f;

    // Sets a new path and resets internal variables
    public void SetNewPath(AISteering_Path newPath)
    {
        path = newPath;
        _currentNode = 0;
        _direction = 1;
        // The world-space nodes are cached here, so a moved path needs SetNewPath to be called
        // again.
        _pathNodes = path.GetPathNodeArray();
    }

    // Use this for initialization
    private void Start()
    {
        _vehicle = GetComponent<AISteering_Vehicle>();

        // Covers for mistake when path hasn't been set before playmode
        if (path != null)
        {
            _pathNodes = path.GetPathNodeArray();
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (path != null)
        {
            _position = Vector3.Scale(transform.position, _vehicle.fixingVector);
            _targetNode = Vector3.Scale(_pathNodes[_currentNode], _vehicle.fixingVector);
            Vector3 desiredVelocity = _targetNode - _position;

            _d_velocity = desiredVelocity.normalized * _vehicle.max_force;

            // For going back and forth
            if (path.pathType == PathTypes.Return)
            {
                if (_currentNode == 0 && _direction == -1)
                    _direction = 1;
                if (_currentNode == _pathNodes.Length - 1 && _direction == 1)
                    _direction = -1;
            }

            // On a one-way path, slow down when arriving at the last node
            if (arrivalBehaviour && path.pathType == PathTypes.OneWay && (_currentNode == _pathNodes.Length - 1))
            {
                _dist = Vector3.Distance(_targetNode, _position);
                if (_dist < arrivalDistance)
                {
                    _d_velocity = _d_velocity * _dist / arrivalDistance;
                }
            }
            else if (Vector3.Distance(_targetNode, _position) <= path.pathRadius)
            {
                _currentNode = path.GetNextPathNode(_currentNode, _direction);
            }

            _vehicle.currentForce += (_d_velocity - _vehicle.velocity) * weighting;
        }
    }
}
