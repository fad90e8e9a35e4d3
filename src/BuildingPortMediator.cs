/*
 * Drives the building port screen. It enters and exits a building controller and a building list
 * controller together, ticks only the building controller each frame, and passes new building
 * requests to it.
 */
using UnityEngine;

public class BuildingPortMediator : IMediator
{
	private BuildingController buildingController = new BuildingController();

    private BuildingListController buildingListController = new BuildingListController();
    public void Enter()
    {
        buildingController.Enter(this);
        buildingListController.Enter(this);
    }
    public void Exit()
    {
        buildingController.Exit();
        buildingListController.Exit();
    }
    /// <summary>
    /// Only buildingController is ticked here; the list controller gets Enter and Exit but no
    /// per-frame update.
    /// </summary>
    public void Update()
    {
        buildingController.Update();
    }

	public void CreateNewBuilding(BuildingProfile building)
	{
		buildingController.CreateNewBuilding(building);
	}

}
