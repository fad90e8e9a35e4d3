/*
 * Places a clickable favor indicator over each dormitory Live2D ship model and keeps it tracking
 * that model every frame. CreateFavorHUD discards the previous indicators and builds one FavorHUD
 * per model, each bound to an anchor transform under the model. OnUpdate then moves each anchor to
 * the skeleton's "heart" bone, scales the indicator, decides whether to show it and projects it
 * into this canvas. Hiding the UI destroys all indicators, so they must be created again after it
 * is shown.
 */
using System;
using System.Collections.Generic;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using NetProto.Proto;
using DG.Tweening;
using Game.Config;
using Spine.Unity;
using Spine;

public class DormitoryHUDUI : UIBase<DormitoryHUDUI>
{
	private DormitoryHUDUIController controller;
	private MiscellaneousConfig hudConfig;

	/// <summary>
	/// Live indicators, one per model given to CreateFavorHUD; OnUpdate walks this list every frame
	/// and OnDisVisible empties it.
	/// </summary>
	private List<FavorHUD> favorHUDList=new List<FavorHUD>();
	public DormitoryHUDUI() { }

	public override string ComponentName
	{
		get { return "DormitoryHUDUI"; }
	}

	public override EnumUIType ComponentType
	{
		get { return EnumUIType.Camp; }
	}

	protected override string ComponentPath
	{
		get { return "DormitoryHUDUI"; }
	}

	public override void SetController(Controller c)
	{
		controller = c as DormitoryHUDUIController;
	}



	public void CreateFavorHUD(List<Live2DModel> modelList)
	{
		SetVisible(true);
		for (int i = 0; i < favorHUDList.Count; i++)
		{
            // The root is renamed back to the key it was loaded under in CreateFavorHUDItem before
            // it is handed to DeleteAsset.
            favorHUDList[i].root.name = "DormitoryFavorHUD";
			Summoner.AssetManager.DeleteAsset(favorHUDList[i].root);
		}
		favorHUDList.Clear();
		for (int i = 0; i < modelList.Count; i++)
		{
			CreateFavorHUDItem(modelList[i]);
		}
	}

	/// <summary>
	/// Builds one indicator from the pooled prefab under this UI with unit scale and no rotation,
	/// and binds it to the model's FavorHUDPoint child. If the model has no such child, one is
	/// created, so OnUpdate always has a transform to move.
	/// </summary>
	private void CreateFavorHUDItem(Live2DModel model)
	{
		SetVisible(true);
		WarShipProfile shipData = Singleton<UserManager>.Instance.GetShipData(model.warShipId);
		GameObject go = Summoner.AssetManager.LoadGameObjectPooledSync("DormitoryFavorHUD");
		FavorHUD hud = new FavorHUD(go);
		hud.warShipProfile = shipData;
		hud.posId = model.posId;
		hud.root.transform.parent = this.thisTransform;
		hud.root.transform.localScale = Vector3.one;
		hud.root.transform.localEulerAngles = Vector3.zero;
		hud.target = model.root.transform.Find("FavorHUDPoint");
		if (hud.target == null)
		{
			hud.target = new GameObject().transform;
			hud.target.name = "FavorHUDPoint";
			hud.target.transform.parent = model.root.transform;
			hud.target.transform.localScale = Vector3.one;
			hud.target.transform.localEulerAngles = Vector3.zero;
		}

		hud.skeletonAnimation = model.skeletonAnimation;
		// The closure reads hud.warShipProfile at click time, not when the handler is set.
		EventTriggerListener.Get(hud.root).onClick = delegate(PointerEventData go2) {

			controller.SendGetFavor(hud.warShipProfile.InstanceId);

		};
		favorHUDList.Add(hud);
	}

	public void DestroyFavorHUD()
	{
		for (int i = 0; i < favorHUDList.Count; i++)
		{
            favorHUDList[i].root.name = "DormitoryFavorHUD";
			Summoner.AssetManager.DeleteAsset(favorHUDList[i].root);
		}
		favorHUDList.Clear();

	}

	

    public void SetActive(bool active)
    {
        thisGameObject.SetActive(active);
    }

	protected override void OnInit()
	{
		base.OnInit();
        hudConfig = Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(41);
	}


	protected override void OnLoad()
	{
		// Runs OnInit so hudConfig (config entry 41) is loaded before the first OnUpdate reads it.
		OnInit();
	}

	protected override void OnVisible()
	{

	}

	protected override void OnDisVisible()
	{
        DestroyFavorHUD();
	}

	protected override void OnUnLoad()
	{

	}
	protected override void OnUpdate()
	{
        for (int i = 0; i < favorHUDList.Count; i++)
		{
			if (favorHUDList[i].root != null && favorHUDList[i].target != null)
			{
				// When the skeleton has a heart bone, world transforms are refreshed first so the
				// anchor gets this frame's bone position. Otherwise the anchor falls back to the
				// first two entries of config 40's Condition2List divided by 100, e.g. 150 and 250
				// give local (1.5, 2.5, 0).
				if (favorHUDList[i].skeletonAnimation != null&&favorHUDList[i].skeletonAnimation.Skeleton!=null)
				{
					Bone bone = favorHUDList[i].skeletonAnimation.Skeleton.FindBone("heart");
					if (bone != null)
					{
						favorHUDList[i].skeletonAnimation.Skeleton.UpdateWorldTransform();
						favorHUDList[i].target.transform.localPosition = new Vector3(bone.WorldX, bone.WorldY, 0);	
					}
					else
					{
                        favorHUDList[i].target.transform.localPosition = new Vector3(Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(40).Condition2List[0] / 100f, Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(40).Condition2List[1] / 100f, 0);
					}

				}
				else
				{
                    favorHUDList[i].target.transform.localPosition = new Vector3(Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(40).Condition2List[0] / 100f, Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(40).Condition2List[1] / 100f, 0);
				}
                // The ship the controller is focused on uses hudConfig.itemId / 10 as its scale,
                // e.g. 12 gives 1.2. Others index hudConfig.Condition2List with posId - 1, so
                // posId is treated as 1-based.
                if (controller.DormInter == EDormInter.Ship && controller.CurrentPosId == favorHUDList[i].posId)
                {
                    favorHUDList[i].root.transform.localScale = new Vector3(hudConfig.itemId / 10f, hudConfig.itemId / 10f, 1);
                }
                else
                {
                    favorHUDList[i].root.transform.localScale = new Vector3(hudConfig.Condition2List[favorHUDList[i].posId - 1] / 10f, hudConfig.Condition2List[favorHUDList[i].posId - 1] / 10f, 1);
                }
				// The indicator shows only when a camera exists, the ship has a profile whose
				// FavorState is false, the anchor is in the first camera's view and the anchor's
				// parent is active; otherwise it is hidden for this frame.
				if (controller.CameraGO == null)
				{
					favorHUDList[i].root.SetActive(false);
				}
				else if (favorHUDList[i].warShipProfile == null)
				{
					favorHUDList[i].root.SetActive(false);
				}
				else if (favorHUDList[i].target == null)
				{
					favorHUDList[i].root.SetActive(false);
				}
				else if (favorHUDList[i].warShipProfile == null || favorHUDList[i].warShipProfile.FavorState)
				{
					favorHUDList[i].root.SetActive(false);
				}
				else if (!IsInView(favorHUDList[i].target.transform.position))
				{
					favorHUDList[i].root.SetActive(false);
				}
				else if (!favorHUDList[i].target.transform.parent.gameObject.activeSelf)
				{
					favorHUDList[i].root.SetActive(false);
				}
				else
				{
					// The anchor's world position goes to screen space through the scene camera,
					// then into this panel's local space through the UI canvas camera.
					Vector3 viewPos = controller.Cameras[0].WorldToScreenPoint(favorHUDList[i].target.transform.position);
					Vector2 v;
					RectTransformUtility.ScreenPointToLocalPointInRectangle(this.thisTransform as RectTransform, viewPos, UIManager.Instance.UICanvas.worldCamera, out v);
					(favorHUDList[i].root.transform as RectTransform).anchoredPosition = v;
					favorHUDList[i].root.SetActive(true);
				}
			
			}

		}

	}


	public int SiblingIndex
	{
		set
		{
			if (isVisible == false)
				SetVisible(true);
			this.thisTransform.SetSiblingIndex(value);
		}

		get
		{
			if (isVisible == false)
				SetVisible(true);
			return this.thisTransform.GetSiblingIndex();
		}
	}

	/// <summary>
	/// A point counts as in view when its viewport x and y both lie in [0,1] and the dot test
	/// passes, since a point behind the camera can still map into that range. For example, viewport
	/// (0.5, 0.5) with dot -0.8 returns false.
	/// </summary>
	public bool IsInView(Vector3 worldPoint)
	{
		Vector2 viewPos = controller.Cameras[0].WorldToViewportPoint(worldPoint);
		Vector3 dir = (worldPoint - controller.CameraGO.transform.position).normalized;
		float dot = Vector3.Dot(controller.CameraGO.transform.forward, dir);//判断物体是否在相机前面
		if (dot > 0 && viewPos.x >= 0 && viewPos.x <= 1 && viewPos.y >= 0 && viewPos.y <= 1)
		{
			return true;

		}
		else
		{
			return false;
		}
	}
}

/// <summary>
/// Holds one indicator's instantiated root, the anchor it follows, the model position id used for
/// scaling and the skeleton whose heart bone drives the anchor.
/// </summary>
public class FavorHUD
{
	public GameObject root;
	public Transform target;
	public int posId;
	public SkeletonAnimation skeletonAnimation;

	public WarShipProfile warShipProfile;
	public FavorHUD(GameObject root)
	{
		this.root = root;
	}
}

public class TaskHUD
{
	public GameObject root;
	public GameObject target;
	public WarShipProfile shipProfile;
    public GameObject waitAcceptIcon;
    public GameObject acceptIcom;
    public TaskHUD(GameObject root)
    {
        this.root = root;
    }
}

public class TalkHUD
{
    public GameObject root;
    public GameObject target;
    public WarShipProfile shipProfile;
    public Text talkText;
    public TalkHUD(GameObject root)
    {
        this.root = root;
    }
}
