/*
 * Wraps one steered agent. It owns a vehicle and a vision object, keeps at most one steering
 * behaviour per SteerType, and integrates its own position and heading each frame. Behaviours are
 * created by AddSteeringBehaviour against the shared vehicle and vision, and setting targets,
 * leaders or areas only reaches behaviours already present. Update runs every behaviour, then the
 * vehicle, then moves the agent and reports the new motion through an optional callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace Summoner
{
  public class SteeringObject
  {
    private int _id;
    private int _groupid;
    private string _name;
    private Vector3 _position;
    private Vector3 _forward;
    private float _size;
    private SteeringVehicle _vehicle;
    private SteeringVision _vision;
    private System.Action<int, Vector3, Vector3> onMotionChanged;

    /// <summary>
    /// Keyed by type, so each behaviour kind exists at most once per agent.
    /// </summary>
    private Dictionary<SteerType, SteeringBase> _steeringDic = new Dictionary<SteerType, SteeringBase>();

    /// <summary>
    /// The vehicle is created before the vision because the vision is built from it and from this
    /// agent, and every behaviour added later shares these two instances.
    /// </summary>
    public SteeringObject(int id, string name, Vector3 position, Vector3 forward, int groupId = 0, float size = 1f, System.Action<int, Vector3, Vector3> onMotionChanged = null)
    {
      _vehicle = new SteeringVehicle();
      _vision = new SteeringVision(_vehicle, this);

      _id = id;
      _groupid = groupId;
      _name = name;
      _size = size;
      _position = position;
      _forward = forward;
      this.onMotionChanged = onMotionChanged;
    }

    /// <summary>
    /// A type already present is left as is, so a second call with another weighting does not
    /// change it; a type with no case adds nothing.
    /// </summary>
    public void AddSteeringBehaviour(SteerType steerType, float weighting = 1f)
    {
      if (!_steeringDic.ContainsKey(steerType))
      {
        switch (steerType)
        {
          case SteerType.Seek:
            _steeringDic.Add(SteerType.Seek, new SteeringSeek(_vehicle, _vision, weighting));
            break;
          case SteerType.Evade:
            _steeringDic.Add(SteerType.Evade, new SteeringEvade(_vehicle, _vision, weighting));
            break;
          case SteerType.Follow:
            _steeringDic.Add(SteerType.Follow, new SteeringFollowLeader(_vehicle, _vision, weighting));
            break;
          case SteerType.Pursuit:
            _steeringDic.Add(SteerType.Pursuit, new SteeringPursuit(_vehicle, _vision, weighting));
            break;
          case SteerType.Wander:
            _steeringDic.Add(SteerType.Wander, new SteeringWander(_vehicle, _vision, weighting));
            break;
          case SteerType.Separation:
            _steeringDic.Add(SteerType.Separation, new SteeringSeparation(_vehicle, _vision, weighting));
            break;
          case SteerType.Cohesion:
            _steeringDic.Add(SteerType.Cohesion, new SteeringCohesion(_vehicle, _vision, weighting));
            break;
          case SteerType.Aligment:
            _steeringDic.Add(SteerType.Aligment, new SteeringAlignment(_vehicle, _vision, weighting));
            break;
          case SteerType.Flocking:
            _steeringDic.Add(SteerType.Flocking, new SteeringFlocking(_vehicle, _vision, weighting));
            break;
          case SteerType.Avoid:
            _steeringDic.Add(SteerType.Avoid, new SteeringAvoid(_vehicle, _vision, weighting));
            break;
          case SteerType.ObstacleAvoidance:
            _steeringDic.Add(SteerType.ObstacleAvoidance, new SteeringObstacleAvoidance(_vehicle, _vision, weighting));
            break;
          case SteerType.PathFollow:
            _steeringDic.Add(SteerType.PathFollow, new SteeringPathFollow(_vehicle, _vision, weighting));
            break;
          case SteerType.TetherToPoint:
            _steeringDic.Add(SteerType.TetherToPoint, new SteeringTetherToPoint(_vehicle, _vision, weighting));
            break;
          case SteerType.Containment:
            _steeringDic.Add(SteerType.Containment, new SteeringContainment(_vehicle, _vision, weighting));
            break;
          case SteerType.Formation:
            _steeringDic.Add(SteerType.Formation, new SteeringFormationObject(_vehicle, _vision, weighting));
            break;
          case SteerType.FormationFollower:
            _steeringDic.Add(SteerType.FormationFollower, new SteeringFollowFormationObject(_vehicle, _vision, weighting));
            break;
          case SteerType.DynamicFormation:
            _steeringDic.Add(SteerType.DynamicFormation, new SteeringDynamicFormation(_vehicle, _vision, weighting));
            break;
          case SteerType.DynamicFormationFollower:
            _steeringDic.Add(SteerType.DynamicFormationFollower, new SteeringFollowDynamicFormation(_vehicle, _vision, weighting));
            break;
        }
      }
    }

    /// <summary>
    /// Removing a type that was never added does nothing.
    /// </summary>
    public void RemoveSteeringBehaviour(SteerType steerType)
    {
      if (_steeringDic.ContainsKey(steerType))
      {
        _steeringDic.Remove(steerType);
      }
    }

    /// <summary>
    /// Order matters here: behaviours update first, then the vehicle is updated with the current
    /// heading, and only then is its velocity read to move the agent.
    /// </summary>
    public void Update()
    {
      foreach (var kvp in _steeringDic)
      {
        kvp.Value.Update();
      }

      _vehicle.Update(_forward);
      CaculateResult(_vehicle.velocity);
    }

    private void CaculateResult(Vector3 velocity)
    {
      // A plain Euler step: velocity (2,0,0) over a 0.5 second frame moves the position by
      // (1,0,0).
      this._position += velocity * Time.deltaTime;
      // Below this speed the heading is kept, so a stopped agent does not swing toward a near-zero
      // velocity.
      if (velocity.magnitude > 0.001f)
      {
        // Moves the stored heading toward the raw velocity by the frame time, e.g. a tenth of the
        // way when deltaTime is 0.1; the stored value is normalized only when read through
        // Forward.
        _forward = Vector3.Lerp(_forward, velocity, Time.deltaTime);
      }

      if (onMotionChanged != null)
      {
        // The callback receives the normalized heading, not the raw stored one.
        onMotionChanged(this.ID, this.Position, this.Forward);
      }
    }

    /// <summary>
    /// Write-only and null is ignored. The target goes to whichever of Seek, Pursuit, Avoid and
    /// Evade are already added, and other behaviours are untouched.
    /// </summary>
    public SteeringObject SteerTarget
    {
      set
      {
        if (value != null)
        {
          foreach (var kvp in _steeringDic)
          {
            switch (kvp.Key)
            {
              case SteerType.Seek:
                (_steeringDic[SteerType.Seek] as SteeringSeek).SteerTarget = value;
                break;
              case SteerType.Pursuit:
                (_steeringDic[SteerType.Pursuit] as SteeringPursuit).SteerTarget = value;
                break;
              case SteerType.Avoid:
                (_steeringDic[SteerType.Avoid] as SteeringAvoid).SteerTarget = value;
                break;
              case SteerType.Evade:
                (_steeringDic[SteerType.Evade] as SteeringEvade).SteerTarget = value;
                break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Reaches the Follow behaviour only if it was added before this is set; otherwise the value is
    /// dropped.
    /// </summary>
    public SteeringObject Leader
    {
      set
      {
        if (value != null && _steeringDic.ContainsKey(SteerType.Follow))
        {
          (_steeringDic[SteerType.Follow] as SteeringFollowLeader).SetLeader(value);
        }
      }
    }

    /// <summary>
    /// Follows the same rule as Leader, for the Containment behaviour.
    /// </summary>
    public SteeringContainmentArea ContainmentArea
    {
      set
      {
        if (value != null && _steeringDic.ContainsKey(SteerType.Containment))
        {
          (_steeringDic[SteerType.Containment] as SteeringContainment).Area = value;
        }
      }
    }

    //properties
    public int ID
    {
      get { return _id; }
    }

    public int GroupID
    {
      get { return _groupid; }
    }

    public string Name
    {
      get { return _name; }
    }

    public float Size
    {
      get { return _size; }
    }

    public Vector3 Position
    {
      get { return _position; }
    }

    public Vector3 Forward
    {
      get
      {
        // Unity returns a zero vector when the stored heading is too short to normalize.
        return _forward.normalized;
      }
    }

    public Vector3 Left
    {
      get
      {
        // Rotates the heading -90 degrees about the Y axis, so forward (0,0,1) gives (-1,0,0);
        // Right uses +90 and gives (1,0,0).
        return (Quaternion.Euler(0f, -90f, 0f) * Forward).normalized;
      }
    }

    public Vector3 Right
    {
      get
      {
        return (Quaternion.Euler(0f, 90f, 0f) * Forward).normalized;
      }
    }

    public Vector3 SelfPosition
    {
      get { return _position; }
    }

    /// <summary>
    /// Unlike Forward, this returns the raw, unnormalized heading.
    /// </summary>
    public Vector3 SelfVector
    {
      get { return _forward; }
    }

    public SteeringVehicle Vechicle
    {
      get { return _vehicle; }
    }

    /// <summary>
    /// Read from the vision object created in the constructor.
    /// </summary>
    public float ViewDistance
    {
      get { return _vision.visionDistance; }
    }

    /// <summary>
    /// Null when no DynamicFormation behaviour was added.
    /// </summary>
    public SteeringDynamicFormation DynamicFormation
    {
      get
      {
        if(_steeringDic.ContainsKey(SteerType.DynamicFormation))
        {
          return _steeringDic[SteerType.DynamicFormation] as SteeringDynamicFormation;
        }
        else
        {
          return null;
        }
      }
    }

    /// <summary>
    /// Silently ignored when DynamicFormation was not added.
    /// </summary>
    public void SetDynamicFormation(FormationTypes formationType)
    {
      if(_steeringDic.ContainsKey(SteerType.DynamicFormation))
      {
        (_steeringDic[SteerType.DynamicFormation] as SteeringDynamicFormation).formationType = formationType;
      }
    }

    /// <summary>
    /// This and the three methods below pass the follower to this agent's Formation or
    /// DynamicFormation behaviour and do nothing when that behaviour was not added.
    /// </summary>
    public void EnterFormation(SteeringFollowFormationObject follower)
    {
      if(_steeringDic.ContainsKey(SteerType.Formation))
      {
        (_steeringDic[SteerType.Formation] as SteeringFormationObject).EnterFormation(follower);
      }
    }

    public void LeaveFormation(SteeringFollowFormationObject follower)
    {
      if (_steeringDic.ContainsKey(SteerType.Formation))
      {
        (_steeringDic[SteerType.Formation] as SteeringFormationObject).LeaveFormation(follower);
      }
    }

    public void EnterDynamicFormation(SteeringFollowDynamicFormation follower)
    {
      if (_steeringDic.ContainsKey(SteerType.DynamicFormation))
      {
        (_steeringDic[SteerType.DynamicFormation] as SteeringDynamicFormation).EnterFormation(follower);
      }
    }

    public void LeaveDynamicFormation(SteeringFollowDynamicFormation follower)
    {
      if (_steeringDic.ContainsKey(SteerType.DynamicFormation))
      {
        (_steeringDic[SteerType.DynamicFormation] as SteeringDynamicFormation).LeaveFormation(follower);
      }
    }
  }
}
