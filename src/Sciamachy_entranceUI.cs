/*
 * Entrance screen with one button: OnLoad binds the Image object's click to Enter, which asks the
 * SciamachyController to enter with FormationTeamUI's current formation index.
 */
using Game.UI;
using UnityEngine;

public class Sciamachy_entranceUI : UIBase<Sciamachy_entranceUI>
{
    public SciamachyController controller;
    private GameObject Btn;
    public FormationProfile CurSlectFormation;
    public override string ComponentName
    {
        get { return "Sciamachy_Entrance"; }
    }

    public override Game.UI.EnumUIType ComponentType
    {
        get { return Game.UI.EnumUIType.Camp; }
    }

    protected override string ComponentPath
    {
        get { return "Sciamachy_Entrance"; }
    }

    public override void SetController(Controller c)
    {
        controller = c as SciamachyController;
    }

    protected override void OnLoad()
    {
        Btn = base.GetUIObject("Image");
        EventTriggerListener.Get(Btn).onClick = Enter;
    }

    /// <summary>
    /// Depends on SetController having received a SciamachyController, since the as cast leaves
    /// controller null for any other type.
    /// </summary>
    void Enter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        controller.OnClickEnter(UIBase<FormationTeamUI>.Instance.curFormationIndex);
    }
}
