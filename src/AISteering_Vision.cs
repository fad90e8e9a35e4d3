/*
 * Keeps two lists near this object, updated every updateTime seconds by a coroutine:
 * AISteering_Vehicle neighbours and obstacle colliders within visionDistance. In 2D mode it
 * queries Physics2D circles on the Ship and Build layers. Otherwise it scans
 * BattleTool.Controller.AllUnitsList, sorting ships into neighbours and buildings into obstacles.
 * Both modes add entries through TestNeighbour and TestObstacles. Each call to those methods also
 * prunes entries that have been destroyed or have moved out of range.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Battle;
using UnityEngine;

[AddComponentMenu("AISteering/Vision")]
public class AISteering_Vision : MonoBehaviour
{
    public bool use2D = false;
    public float updateTime = 0.2f;
    public float visionDistance = 2f;

    public float radius = 4f;

    [SerializeField] private LayerMask _neighbourLayer;

    [SerializeField] private LayerMask _obstacleLayer;

    [SerializeField] private List<Collider> _obstacleList = new List<Collider>();

    [SerializeField] private List<AISteering_Vehicle> _neighbourList = new List<AISteering_Vehicle>();

    public List<AISteering_Vehicle> Neighbours
    {
        get { return _neighbourList; }
    }

    public List<Collider> ObstacleList
    {
        get { return _obstacleList; }
    }

    public LayerMask ObstacleLayer
    {
        get { return _obstacleLayer; }
        set { _obstacleLayer = value; }
    }

    /// <summary>
    /// Both lists are cleared before the overlap results are added, so each pass rebuilds them from
    /// scratch.
    /// </summary>
    private void GetNeighbours2D()
    {
        var colliders = Physics2D.OverlapCircleAll(transform.position, visionDistance, _neighbourLayer);
        _neighbourList.Clear();
        for (int i = 0; i < colliders.Length; i++)
        {
            TestNeighbour(colliders[i].gameObject);
        }

        var colliders_build = Physics2D.OverlapCircleAll(transform.position, visionDistance, _obstacleLayer);
        _obstacleList.Clear();
        for (int i = 0; i < colliders_build.Length; i++)
        {
            TestObstacles(colliders_build[i].gameObject);
        }
    }

    /// <summary>
    /// The lists are not cleared here; entries out of range are removed only by the pruning loops
    /// in the Test methods.
    /// </summary>
    private void GetNeighbours3D()
    {
        foreach (var unit in BattleTool.Controller.AllUnitsList)
        {
            if (unit.UnitTransform.gameObject == gameObject) continue;
            // Units farther than visionDistance are skipped before the type check, so they never
            // reach the lists.
            if ((unit.Position - transform.position).magnitude > visionDistance) continue;

            if (unit is ShipController)
            {
                TestNeighbour(unit.UnitTransform.gameObject);
            }
            else if (unit is BuildingController)
            {
                TestObstacles(unit.UnitTransform.gameObject);
            }
        }

        // Passing this object adds nothing, because the Test methods ignore self. The pruning
        // loops still run, so stale entries are dropped even when no unit was in range.
        TestNeighbour(gameObject);
        TestObstacles(gameObject);
    }

    private void Start()
    {
        // Overwrites any inspector values for both masks with the Ship and Build layers before the
        // first scan.
        _neighbourLayer = LayerMask.GetMask("Ship");
        _obstacleLayer = LayerMask.GetMask("Build");
        StartCoroutine(UpdateNeighbours());
    }

    /// <summary>
    /// Adds the object's AISteering_Vehicle once, then walks the list backwards so RemoveAt does
    /// not skip entries. Destroyed vehicles compare equal to null under Unity's overloaded == and
    /// are removed along with those farther than visionDistance.
    /// </summary>
    private void TestNeighbour(GameObject gObject)
    {
        if (gObject != gameObject)
        {
            AISteering_Vehicle vehicle = gObject.GetComponent<AISteering_Vehicle>();
            if (vehicle == null)
                Debug.Log("Vision found gameobject without AISteering_Vehicle Script\nEnsure all objects in layer" +
                          gameObject.layer + " have AI_Steering");
            else if (!_neighbourList.Contains(vehicle))
            {
                _neighbourList.Add(vehicle);
            }
        }

        for (int i = _neighbourList.Count - 1; i >= 0; i--)
        {
            if (_neighbourList[i] == null || (_neighbourList[i].transform.position - transform.position).magnitude >
                visionDistance)
            {
                _neighbourList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Works like TestNeighbour but stores the object's Collider. Distance is measured to the
    /// collider's transform position, not its closest surface.
    /// </summary>
    private void TestObstacles(GameObject gObject)
    {
        if (gObject != gameObject)
        {
            Collider col = gObject.GetComponent<Collider>();
            if (col == null)
                Debug.Log("Vision found gameobject without AISteering_Vehicle Script\nEnsure all objects in layer" +
                          gameObject.layer + " have AI_Steering");
            else if (!_obstacleList.Contains(col))
            {
                _obstacleList.Add(col);
            }
        }

        for (int i = _obstacleList.Count - 1; i >= 0; i--)
        {
            if (_obstacleList[i] == null ||
                (_obstacleList[i].transform.position - transform.position).magnitude > visionDistance)
            {
                _obstacleList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// The loop condition is checked once per pass, so a scan may run once more after the object is
    /// deactivated during a wait.
    /// </summary>
    private IEnumerator UpdateNeighbours()
    {
        while (gameObject.activeSelf)
        {
            if (use2D)
                GetNeighbours2D();
            else
                GetNeighbours3D();
            // With the default updateTime of 0.2 the lists refresh about five times per second, so
            // between refreshes they can be slightly out of date.
            yield return new WaitForSeconds(updateTime);
        }
    }
}
