/*
 * Links the ResourceItemUI singleton to this controller on entry and keeps the entering mediator
 * as a CampMediator.
 */
using UnityEngine;
using Game.UI;
using Game.Config;
using NetProto;
using NetProto.Proto;

public class ResourceItemController : Controller {
    private CampMediator iMediator;

    public ResourceItemController() {

    }

    public override void Enter(IMediator m){
		base.Enter(m);
		// The as-cast leaves iMediator null when the mediator passed in is not a CampMediator.
		iMediator = m as CampMediator;
		UIBase<ResourceItemUI>.Instance.SetController(this);
    }

    public override void Exit() {
		base.Exit();
    }
}
