/*
 * Simulation controller that turns air war on and skips the base class's parameter setup.
 */
using Summoner;
using Manager;
using Game.Config;
using Game.UI;
using Game.Event;
using UnityEngine;

public class SimulationBossController : SimulationController
{

    #region Properties
    public override bool UseAirWar { get { return true; } }
    #endregion Properties
    public SimulationBossController() : base()
    {

    }
    /// <summary>
    /// Base is not called, so SimulationController's own parameter setup does not run for this
    /// controller.
    /// </summary>
    protected override void InitParams()
    {
    }
}
