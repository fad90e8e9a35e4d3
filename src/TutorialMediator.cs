/*
 * Runs the scripted tutorial battle with tutorial-specific input and battle controllers, each
 * created on first access. Enter sets the formation and point ids, opens the battle UI, starts
 * frame events, input, battle and the guide, and listens for SpawnAllyFleet. Exit stops the
 * controllers, clears frame events and removes that listener. BattleEnd does nothing here.
 */
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.UI;

public class TutorialMediator : BattleMediator
{
    public TutorialMediator()
    {
    }

    protected override BattleInputController InputController
    {
        get
        {
            if (inputController == null)
            {
                inputController = new TutorialInputController();
            }

            return inputController;
        }
    }

    protected override BattleController BattleController
    {
        get
        {
            if (battleController == null)
            {
                battleController = new TutorialController();
            }

            return battleController;
        }
    }

    public override void Enter()
    {
        BattleTool.Controller = BattleController;

        UserManager.Instance.BattleFormationID = 1;
        UserManager.Instance.CurrentSelectPointId = 100001;
        //战斗中的UI需要传入当前的controller
        UIBase<BattleUI>.Instance.SetController(BattleController);
        //跳转到战斗界面
        UIManager.Instance.Forward(UIBase<BattleUI>.Instance);

        FrameEventCenter.Instance.Init();
        InputController.Enter(this);
        BattleController.Enter(this);
        GuideController.Instance.Enter(this);

        EventCenter.Instance.RegisterListener(EnumEventType.SpawnAllyFleet, OnSpawnAlly);
    }

    public override void Exit()
    {
        BattleController.Exit();
        InputController.Exit();
        FrameEventCenter.Instance.Clear();

        // Pairs with the RegisterListener call in Enter so the handler does not outlive the
        // tutorial.
        EventCenter.Instance.UnRegisterListener(EnumEventType.SpawnAllyFleet, OnSpawnAlly);
    }

    public override void BattleEnd(int resultType)
    {

    }

    void OnSpawnAlly(Game.Event.GameEvent mEvent)
    {
        // The as-cast relies on the getter having built a TutorialController; otherwise tc is
        // null.
        TutorialController tc = BattleController as TutorialController;
        tc.SpwanAllyFleet(DataCenter.Instance.GetConfigData<MonsterFormationConfig>(990001));
    }
}
