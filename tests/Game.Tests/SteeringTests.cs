using Summoner;
using UnityEngine;
using Xunit;

public class SteeringTests
{
    private const float Eps = 1e-4f;

    private static void AssertVector(Vector3 expected, Vector3 actual, float eps = Eps)
    {
        Assert.True((expected - actual).magnitude < eps, "expected " + expected + " but was " + actual);
    }

    private static AISteering_Vehicle NewVehicle(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        AISteering_Vehicle vehicle = go.AddComponent<AISteering_Vehicle>();
        // Ships move on the XZ plane, so Y is the locked axis.
        vehicle.fixY = true;
        return vehicle;
    }

    [Fact]
    public void SeekPullsVehicleSidewaysByAtMostTheTurningForceAndTurnsItsYaw()
    {
        PlayerLoop.Reset();
        AISteering_Vehicle vehicle = NewVehicle("ship", Vector3.zero);
        AISteering_Seek seek = vehicle.gameObject.AddComponent<AISteering_Seek>();
        seek.target = new GameObject("target").transform;
        seek.target.position = new Vector3(10f, 0f, 0f);

        PlayerLoop.RunFrame();

        // Seek aims 2 radii short of the target: (8,0,0), so desired velocity (1,0,0) * weighting 0.7.
        // All of it is sideways to the forward (0,0,1), so the turning cap 0.33 applies.
        float dt = Time.deltaTime;
        AssertVector(new Vector3(0.33f, 0f, 0f), vehicle.velocity);
        AssertVector(new Vector3(0.33f * dt, 0f, 0f), vehicle.transform.position);
        Assert.Equal(Vector3.zero, vehicle.currentForce);
        Assert.Equal(8f, seek.Distance, 4);
        // The yaw lerps from 0 toward 90 degrees by dt * max_TurningSpeed (quaternion lerp).
        float y = 0.70710678f * dt;
        float w = 1f - dt + 0.70710678f * dt;
        float expectedYaw = 2f * Mathf.Atan2(y, w) * Mathf.Rad2Deg;
        Assert.Equal(expectedYaw, vehicle.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void StartPicksFirstLockedAxisInOrderXYZ()
    {
        PlayerLoop.Reset();
        AISteering_Vehicle byDefault = new GameObject("z").AddComponent<AISteering_Vehicle>();
        AISteering_Vehicle xAndY = new GameObject("xy").AddComponent<AISteering_Vehicle>();
        xAndY.fixX = true;
        xAndY.fixY = true;
        AISteering_Vehicle yOnly = NewVehicle("y", Vector3.zero);
        AISteering_Vehicle noAxis = new GameObject("none").AddComponent<AISteering_Vehicle>();
        noAxis.fixZ = false;
        noAxis.fixingVector = new Vector3(2f, 3f, 4f);
        AISteering_Vehicle in3D = new GameObject("3d").AddComponent<AISteering_Vehicle>();
        in3D.is2D = false;
        in3D.fixX = true;

        PlayerLoop.RunFrame();

        Assert.Equal(new Vector3(1f, 1f, 0f), byDefault.fixingVector);
        Assert.Equal(new Vector3(0f, 1f, 1f), xAndY.fixingVector);
        Assert.Equal(new Vector3(1f, 0f, 1f), yOnly.fixingVector);
        Assert.Equal(new Vector3(2f, 3f, 4f), noAxis.fixingVector);
        Assert.Equal(Vector3.one, in3D.fixingVector);
    }

    [Fact]
    public void LateUpdateCapsThrustBrakingAndSpeedAndLetsPriorityForceWinOneFrame()
    {
        PlayerLoop.Reset();
        AISteering_Vehicle vehicle = NewVehicle("ship", Vector3.zero);
        vehicle.max_force = 2f;
        vehicle.max_BrakingForce = 0.25f;

        // Forward push 5 is capped at max_force 2.
        vehicle.currentForce = new Vector3(0f, 0f, 5f);
        PlayerLoop.RunFrame();
        AssertVector(new Vector3(0f, 0f, 2f), vehicle.velocity);

        // Backward push 5 is capped at max_BrakingForce 0.25.
        vehicle.currentForce = new Vector3(0f, 0f, -5f);
        PlayerLoop.RunFrame();
        AssertVector(new Vector3(0f, 0f, 1.75f), vehicle.velocity);

        // Speed itself never goes above max_force: 1.75 + 2 -> 2.
        vehicle.currentForce = new Vector3(0f, 0f, 5f);
        PlayerLoop.RunFrame();
        AssertVector(new Vector3(0f, 0f, 2f), vehicle.velocity);

        // A priority force replaces currentForce for one frame and is then cleared.
        vehicle.currentForce = new Vector3(0f, 0f, 5f);
        vehicle.priorityForce = new Vector3(0f, 0f, -5f);
        PlayerLoop.RunFrame();
        AssertVector(new Vector3(0f, 0f, 1.75f), vehicle.velocity);
        Assert.Equal(Vector3.zero, vehicle.priorityForce);
        Assert.Equal(Vector3.zero, vehicle.currentForce);

        // Forces on the locked Y axis are dropped by fixingVector.
        vehicle.currentForce = new Vector3(0f, 5f, 0f);
        PlayerLoop.RunFrame();
        AssertVector(new Vector3(0f, 0f, 1.75f), vehicle.velocity);
    }

    [Fact]
    public void SeekSlowsInsideArrivalDistanceAndIgnoresTargetsOutOfRange()
    {
        PlayerLoop.Reset();
        AISteering_Vehicle arriving = NewVehicle("arriving", Vector3.zero);
        AISteering_Seek seek = arriving.gameObject.AddComponent<AISteering_Seek>();
        seek.arrivalBehaviour = true;
        seek.target = new GameObject("near").transform;
        seek.target.position = new Vector3(0f, 0f, 7f);

        AISteering_Vehicle limited = NewVehicle("limited", new Vector3(50f, 0f, 0f));
        AISteering_Seek ranged = limited.gameObject.AddComponent<AISteering_Seek>();
        ranged.infiniteRange = false;
        ranged.range = 3f;
        ranged.target = new GameObject("far").transform;
        ranged.target.position = new Vector3(50f, 0f, 7f);

        PlayerLoop.RunFrame();

        // Aim point (0,0,5): 5 of 10 arrival units -> half of max_force, times weighting 0.7.
        AssertVector(new Vector3(0f, 0f, 0.35f), arriving.velocity);
        // Aim point 5 away is out of range 3: no desired velocity, the vehicle stays put.
        Assert.Equal(Vector3.zero, limited.velocity);
        Assert.Equal(new Vector3(50f, 0f, 0f), limited.transform.position);

        // Once in range it seeks at full speed (no arrival): (1 - 0) * 0.7.
        ranged.range = 6f;
        PlayerLoop.RunFrame();
        AssertVector(new Vector3(0f, 0f, 0.7f), limited.velocity);
    }

    [Fact]
    public void TetherPullsOnlyOutsideAllowedRadiusAndCanUsePriorityForce()
    {
        PlayerLoop.Reset();
        AISteering_Vehicle inside = NewVehicle("inside", Vector3.zero);
        AISteering_TetherToPoint loose = inside.gameObject.AddComponent<AISteering_TetherToPoint>();
        loose.allowedRadius = 5f;
        loose.tetherPoint = new Vector3(0f, 0f, 3f);

        AISteering_Vehicle outside = NewVehicle("outside", Vector3.zero);
        AISteering_TetherToPoint tether = outside.gameObject.AddComponent<AISteering_TetherToPoint>();
        tether.priority = true;
        tether.weighting = 0.05f;
        tether.tetherPoint = new Vector3(0f, 0f, 10f);

        PlayerLoop.RunFrame();

        Assert.Equal(Vector3.zero, inside.velocity);
        // Distance 10 is beyond arrival 3: pull (0,0,10) * 0.05 = 0.5 as priority force.
        AssertVector(new Vector3(0f, 0f, 0.5f), outside.velocity);

        // Inside arrival distance 3 the pull is scaled by distance / 3: (0,0,2) * 2/3 * 0.05.
        outside.transform.position = new Vector3(0f, 0f, 8f);
        outside.velocity = Vector3.zero;
        PlayerLoop.RunFrame();
        AssertVector(new Vector3(0f, 0f, 2f * 2f / 3f * 0.05f), outside.velocity);
    }

    [Fact]
    public void ManagerMovesRegisteredObjectTowardTargetOfItsGroupOnly()
    {
        PlayerLoop.Reset();
        SteeringManager manager = SteeringManager.instance;
        GameObject ship = new GameObject("ship");
        GameObject other = new GameObject("other");
        manager.AddSteerObject(ship, 1f, 1);
        manager.AddSteerObject(ship, 5f, 2);
        manager.AddSteerObject(other, 1f, 2);
        manager.AddSteerBehaviour(ship, SteerType.Seek);
        manager.AddSteerBehaviour(other, SteerType.Seek);
        SteeringObject target = new SteeringObject(-1, "target", new Vector3(10f, 0f, 0f), Vector3.forward);
        manager.SetTarget(target, 1);

        PlayerLoop.RunFrame();

        // Seek wants (10,0,0); all sideways to forward (0,0,1), so the turning cap 0.1 applies and
        // the smoothing step dt * 10 is large enough to reach it in one frame.
        float dt = Time.deltaTime;
        AssertVector(new Vector3(0.1f * dt, 0f, 0f), ship.transform.position);
        Assert.Equal(Vector3.zero, other.transform.position);
        // The second add (group 2) was ignored, so the ship is still in group 1.
        Assert.Single(manager.GetNearActors(ship.GetInstanceID(), 1f, 1));
        Assert.Equal(2, manager.GetNearActors(ship.GetInstanceID(), 1f, 0).Count);

        // Group 0 targets every agent.
        manager.SetTarget(target, 0);
        PlayerLoop.RunFrame();
        Assert.True(other.transform.position.x > 0f);

        // A removed object is no longer moved.
        manager.RemoveSteerObject(ship);
        Vector3 before = ship.transform.position;
        PlayerLoop.RunFrame();
        Assert.Equal(before, ship.transform.position);
    }

    [Fact]
    public void SteeringVehicleSmoothsForceAndCapsBrakingAndVelocity()
    {
        PlayerLoop.Reset();
        PlayerLoop.RunFrame();
        float dt = Time.deltaTime;
        SteeringVehicle vehicle = new SteeringVehicle();
        vehicle.accelerationSmoothing = 1f;

        // Thrust 5 is capped at max_Thrust 1, then smoothing lets only dt * 1 of it through.
        vehicle.currentForce = new Vector3(0f, 0f, 5f);
        vehicle.Update(Vector3.forward);
        AssertVector(new Vector3(0f, 0f, dt), vehicle.velocity);
        Assert.Equal(Vector3.zero, vehicle.currentForce);

        // Without smoothing: braking capped at 0.5, and velocity capped at max_velocity 10.
        vehicle.smoothForces = false;
        vehicle.velocity = new Vector3(0f, 0f, 3f);
        vehicle.currentForce = new Vector3(0f, 0f, -5f);
        vehicle.Update(Vector3.forward);
        AssertVector(new Vector3(0f, 0f, 2.5f), vehicle.velocity);
        vehicle.velocity = new Vector3(0f, 0f, 9.8f);
        vehicle.priorityForce = new Vector3(0f, 0f, 5f);
        vehicle.currentForce = new Vector3(0f, 0f, -5f);
        vehicle.Update(Vector3.forward);
        AssertVector(new Vector3(0f, 0f, 10f), vehicle.velocity);
        Assert.Equal(Vector3.zero, vehicle.priorityForce);
    }

    [Fact]
    public void FormationTypesGiveTheLeaderTheFormationThatFollowersEnterAndLeave()
    {
        PlayerLoop.Reset();
        SteeringObject leader = new SteeringObject(1, "leader", Vector3.zero, Vector3.forward);
        SteeringObject ship = new SteeringObject(2, "ship", Vector3.zero, Vector3.forward);
        leader.AddSteeringBehaviour(SteerType.Formation);
        leader.AddSteeringBehaviour(SteerType.DynamicFormation);
        SteeringFollowFormationObject follower = new SteeringFollowFormationObject(ship.Vechicle, new SteeringVision(ship.Vechicle, ship));

        // The leader has no formation points: the follower is turned away (logged), not thrown on.
        leader.EnterFormation(follower);
        leader.LeaveFormation(follower);
        Assert.Null(follower.Formation);
        leader.SetDynamicFormation(FormationTypes.Circle);
        Assert.Equal(FormationTypes.Circle, leader.DynamicFormation.formationType);
    }
}
