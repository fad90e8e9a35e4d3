/*
 * Starts a simulation battle. OnClickEnter checks the chosen formation and, if it is valid, stores
 * the team, type and class in static fields before sending the start request. The success
 * acknowledgement then loads the simulation scene asynchronously with the loading scene. The
 * fields are static, so they stay readable after the scene change without a reference to this
 * controller.
 */
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;
using SceneManager = UnityEngine.SceneManagement.SceneManager;


public class SciamachyController : Controller
{
    public static byte SimulationTeamId;

    public static Game.Config.EnumSciamachyType SimulationType;
    public static Game.Config.EnumSciamachyClass SimulationClass;

    private CampMediator mediator;

    public CampMediator Mediator
    {
        get
        {
            return mediator;
        }
    }

    public SciamachyController()
    {
    }

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        Game.UI.UIBase<SciamachyUI>.Instance.SetController(this);
        Game.UI.UIBase<Sciamachy_entranceUI>.Instance.SetController(this);
        // The as cast gives null for a mediator of another type, and the Mediator property then
        // returns null.
        mediator = m as CampMediator;

    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {
        NetProto.Singleton<NetProto.NetCore>.Instance.RegisterHandler(ENetMsgId.start_sciamachy_success_ack, ClickEnterSuccess);
    }
    /// <summary>
    /// 进入点击挑战
    /// </summary>
    public void OnClickEnter(byte teamNo)
    {
        FormationProfile formationProfile = Singleton<UserManager>.Instance.GetFormationProfile(teamNo);
        // A missing formation or one without warships stops the request. If the tip's translation
        // is missing, nothing is shown.
        if (formationProfile == null || formationProfile.WarshipGroup.Count == 0)
        {
            Game.Config.TranslationConfig TCconfig = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(13062004);
            if (TCconfig != null)
            {
                Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(TCconfig.text, 1);
            }
            return;
        }
        // These values are overwritten on every valid attempt, even if the server never
        // acknowledges the earlier one.
        SimulationTeamId = teamNo;
        SimulationType = Game.UI.UIBase<SciamachyUI>.Instance.selectState;
        SimulationClass = Game.UI.UIBase<SciamachyUI>.Instance.startState;

        sciamachy_start_info req = new sciamachy_start_info();
        req.sciamachytype = (byte)SimulationType;
        req.sciamachyclass = (byte)SimulationClass;
        req.teamNo = SimulationTeamId;
        NetProto.Singleton<NetProto.NetCore>.Instance.Send(ENetMsgId.start_sciamachy_req, req);
        
      
    }
    private object ClickEnterSuccess(byte[] data)
    {
        // The acknowledgement payload is not read. Any reply with this message ID loads the scene.
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.SimulationScene,
                      false, null, "LoadingScene");
       
        return null;
    }
}
