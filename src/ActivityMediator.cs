using Game.Battle;

/// <summary>
/// Mediator of the activity battles: a BattleMediator whose battle runs on ActivityBattleController
/// (the fleet's HP is given back when it ends) and whose result goes through
/// ActivityBattleEndingController.
/// </summary>
public class ActivityMediator : BattleMediator
{
    private ActivityBattleEndingController activityEndingController = new ActivityBattleEndingController();

    protected override BattleController BattleController
    {
        get
        {
            if (battleController == null)
            {
                battleController = new ActivityBattleController();
            }
            return battleController;
        }
    }

    protected override BattleEndingController EndingController
    {
        get
        {
            if (endingController == null)
            {
                endingController = activityEndingController;
            }
            return endingController;
        }
    }
}
