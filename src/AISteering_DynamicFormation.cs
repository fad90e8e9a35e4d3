/*
 * A leader-side formation keeps five slot offsets in the leader's frame. Followers register
 * through EnterFormation and receive slot indices in join order. GetFormationPoint turns a slot
 * into a world point through the leader's transform. LeaveFormation shifts the indices of the
 * followers behind the one leaving, then recalculates the offsets. Start must run before any
 * follower joins, because it creates the follower list and captures the vehicle's forward and
 * right axes used by every layout. Each property setter recalculates the slots when its value
 * actually changes.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("AISteering/Dynamic Formation")]
[RequireComponent(typeof(AISteering_Vehicle))]
public class AISteering_DynamicFormation : MonoBehaviour
{
    /// <summary>
    /// Each layout fills all five slots of _localFormationPoints.
    /// </summary>
    public enum FormationTypes
    {
        Type1, Type2, Type3, Type4, Type5
    }

    /// <summary>
    /// Changing this through LocalOffset triggers RecalculateFormationPoints.
    /// </summary>
    [SerializeField] private Vector3 _localOffset = Vector3.zero;

    /// <summary>
    /// Unit of spacing that multiplies every slot offset in each layout.
    /// </summary>
    [SerializeField] private float _distanceBetweenAgents = 1.0f;

    [SerializeField] private FormationTypes _formationTypes;

    /// <summary>
    /// Changing this through RowSize triggers RecalculateFormationPoints.
    /// </summary>
    [SerializeField] private int _rowSize = 1;

    /// <summary>
    /// Fixed at five entries, so formationIndex must be 0 to 4. Any other index throws
    /// IndexOutOfRangeException in GetFormationPoint.
    /// </summary>
    private Vector3[] _localFormationPoints = new Vector3[5];

    /// <summary>
    /// _forward and _right are captured once in Start; later rotation of the vehicle does not
    /// update them.
    /// </summary>
    private Vector3 _forward;

    /// <summary>
    /// Matches formationFollowers.Count as long as followers join and leave only through
    /// EnterFormation and LeaveFormation.
    /// </summary>
    private int _numberAgents = 0;

    private Vector3 _right;

    private Vector3 _up;

    public List<AISteering_FollowDynamicFormation> formationFollowers;

    private AISteering_Vehicle _vehicle;

    /// <summary>
    /// The returned index is the follower count before joining: the first follower gets 0, the
    /// second 1.
    /// </summary>
    public int EnterFormation(AISteering_FollowDynamicFormation follower)
    {
        formationFollowers.Add(follower);
        _numberAgents++;
        RecalculateFormationPoints();
        return _numberAgents - 1;
    }

    /// <summary>
    /// TransformPoint applies the leader's position, rotation and scale, so the slots move and turn
    /// with the leader.
    /// </summary>
    public Vector3 GetFormationPoint(int formationIndex)
    {
        return transform.TransformPoint(_localFormationPoints[formationIndex]);
    }

    public void LeaveFormation(AISteering_FollowDynamicFormation follower)
    {
        // The follower is still in the list during this walk, but its own index equals
        // removedIndex, not removedIndex + 1, so it is left unchanged.
        RecalculateFormationIndices(follower.formationIndex);
        formationFollowers.Remove(follower);
        _numberAgents--;
        // When the last follower leaves, the offsets are left as they were.
        if (_numberAgents > 0)
        {
            RecalculateFormationPoints();
        }
    }

    /// <summary>
    /// Walks the followers in list order. Each one holding removedIndex + 1 is decremented, and the
    /// searched value moves up by one. For example, indices 0,1,2,3 with 1 removed: 2 becomes 1,
    /// then 3 becomes 2, leaving 0,1,2. This relies on list order matching index order, as join
    /// order gives.
    /// </summary>
    private void RecalculateFormationIndices(int removedIndex)
    {
        foreach (AISteering_FollowDynamicFormation follower in formationFollowers)
        {
            if (follower.formationIndex == removedIndex + 1)
            {
                follower.formationIndex--;
                removedIndex++;
            }
        }
    }

    /// <summary>
    /// Rebuilds all five offsets from the current type alone; the follower count plays no part.
    /// </summary>
    public void RecalculateFormationPoints()
    {
        switch (FormationType)
        {
            case FormationTypes.Type1:
                {
                    // With spacing 2: slot 0 is 6 ahead; slots 1 and 2 are 3 ahead and 2 to each
                    // side; slots 3 and 4 are 3 behind and 4 to each side.
                    _localFormationPoints[0] = _forward * DistanceBetweenAgents * 3;
                    _localFormationPoints[1] = _forward * DistanceBetweenAgents * 1.5f + (-_right * DistanceBetweenAgents);
                    _localFormationPoints[2] = _forward * DistanceBetweenAgents * 1.5f + (_right * DistanceBetweenAgents);
                    _localFormationPoints[3] = (-_forward * DistanceBetweenAgents * 1.5f) + ((-_right * DistanceBetweenAgents * 2));
                    _localFormationPoints[4] = (-_forward * DistanceBetweenAgents * 1.5f) + ((_right * DistanceBetweenAgents * 2));
                }
                break;
            case FormationTypes.Type2:
                {
                    // Slot 0 is one spacing to the left. The rest form a row 1.5 spacings behind,
                    // at lateral offsets -1.5, -1, -0.5 and +0.5.
                    _localFormationPoints[0] = -_right * DistanceBetweenAgents;
                    _localFormationPoints[1] = -_forward * DistanceBetweenAgents * 1.5f + (-_right * DistanceBetweenAgents * 1.5f);
                    _localFormationPoints[2] = -_forward * DistanceBetweenAgents * 1.5f + (-_right * DistanceBetweenAgents);
                    _localFormationPoints[3] = (-_forward * DistanceBetweenAgents * 1.5f) + ((-_right * DistanceBetweenAgents * 0.5f));
                    _localFormationPoints[4] = (-_forward * DistanceBetweenAgents * 1.5f) + ((_right * DistanceBetweenAgents * 0.5f));
                }
                break;
            case FormationTypes.Type3:
                {
                    // Three abreast 1.5 spacings ahead at lateral -1, 0 and +1, plus two beside
                    // the leader at ±0.5.
                    _localFormationPoints[0] = _forward * DistanceBetweenAgents * 1.5f + (_right * -DistanceBetweenAgents);
                    _localFormationPoints[1] = _forward * DistanceBetweenAgents * 1.5f;
                    _localFormationPoints[2] = _forward * DistanceBetweenAgents * 1.5f + (_right * DistanceBetweenAgents);
                    _localFormationPoints[3] = -_right * DistanceBetweenAgents * 0.5f;
                    _localFormationPoints[4] = _right * DistanceBetweenAgents * 0.5f;
                }
                break;
            case FormationTypes.Type4:
                {
                    // Two 1.5 ahead at ±1, two 1.5 behind at ±2, and one 3 spacings straight
                    // behind.
                    _localFormationPoints[0] = _forward * DistanceBetweenAgents * 1.5f + (_right * -DistanceBetweenAgents);
                    _localFormationPoints[1] = _forward * DistanceBetweenAgents * 1.5f + (_right * DistanceBetweenAgents);
                    _localFormationPoints[2] = -_forward * DistanceBetweenAgents * 1.5f + ((-_right * DistanceBetweenAgents * 2));
                    _localFormationPoints[3] = -_forward * DistanceBetweenAgents * 1.5f + ((_right * DistanceBetweenAgents * 2));
                    _localFormationPoints[4] = (-_forward * DistanceBetweenAgents * 3);
                }
                break;
            case FormationTypes.Type5:
                {
                    // A column along forward at 3 and 1.5 ahead, a pair 1.5 behind at ±1, and one
                    // 3 behind.
                    _localFormationPoints[0] = _forward * DistanceBetweenAgents * 3;
                    _localFormationPoints[1] = _forward * DistanceBetweenAgents * 1.5f;
                    _localFormationPoints[2] = (-_forward * DistanceBetweenAgents * 1.5f) + ((-_right * DistanceBetweenAgents));
                    _localFormationPoints[3] = (-_forward * DistanceBetweenAgents * 1.5f) + ((_right * DistanceBetweenAgents));
                    _localFormationPoints[4] = (-_forward * DistanceBetweenAgents * 3);
                }
                break;
        }
    }

    /// <summary>
    /// The slots are not computed here. They remain zero until the first EnterFormation or property
    /// change.
    /// </summary>
    private void Start()
    {
        formationFollowers = new List<AISteering_FollowDynamicFormation>();
        _vehicle = GetComponent<AISteering_Vehicle>();
        _forward = _vehicle.vehicleForward;
        _right = _vehicle.vehicleRight;
        _up = Vector3.Cross(_right, _forward);
    }

    private void Update()
    {
    }

    private void OnDrawGizmos()
    {
        // The array is created with the field initializer, so this draws radius-1 spheres at all
        // five slots, occupied or not.
        if (_localFormationPoints == null) return;
        for (int i = 0; i < _localFormationPoints.Length; i++)
        {
            Gizmos.DrawWireSphere(transform.TransformPoint(_localFormationPoints[i]), 1);
        }
    }

    #region properties

    public float DistanceBetweenAgents
    {
        get => _distanceBetweenAgents;
        set
        {
            // Assigning the same value is a no-op. Inspector edits write the serialized field
            // directly, bypass this setter, and take effect at the next recalculation.
            if (_distanceBetweenAgents != value)
            {
                _distanceBetweenAgents = value;
                RecalculateFormationPoints();
            }
        }
    }

    public Vector3 LocalOffset
    {
        get => _localOffset;
        set
        {
            if (_localOffset != value)
            {
                _localOffset = value;
                RecalculateFormationPoints();
            }
        }
    }

    public FormationTypes FormationType
    {
        get => _formationTypes;
        set
        {
            if (_formationTypes != value)
            {
                _formationTypes = value;
                RecalculateFormationPoints();
            }
        }
    }

    public int RowSize
    {
        get => _rowSize;
        set
        {
            if (_rowSize != value)
            {
                _rowSize = value;
                RecalculateFormationPoints();
            }
        }
    }

    #endregion properties
}
