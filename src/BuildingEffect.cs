/*
 * Manages the visual feedback for base buildings: footprint frames, per-cell grid overlays,
 * directional arrows, attack-range rings, selection flashing, upgrade and waiting effects, harvest
 * effects, work animations and damage smoke. Init builds one shared set of four arrows and
 * subscribes to event-center notifications, and Exit removes most of those subscriptions and
 * forgets the stored grids. Selection runs through ShowSelectModelEffect, which first clears the
 * previous selection with StopAllModelEffect and then either finishes a pending upgrade or draws
 * grids on every building. gridRectDic keeps the grid cells per building instance ID so they can
 * be recycled later. Spawned effects are found again by their GameObject name under the building's
 * transform, so loads rename objects to their resource name and most releases restore that name
 * before DeleteAsset.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;

public class BuildingEffect : IDisposable
{
	//key:建筑实例ID， value:区域格子组件
	private Dictionary<ulong, List<Transform>> gridRectDic = new Dictionary<ulong, List<Transform>> ();
	//闪烁的tween
	private Tweener mTween;
	// 箭头
	private GameObject arrowRoot;
	/// <summary>
	/// Distance added beyond the building's edge so each arrow sits outside the footprint; it is
	/// measured once from the first arrow in CreateArrowObj, and zero means not yet measured.
	/// </summary>
	private float arrowOffset;
	private float arrowTextureWitdth;
	//攻击范围
	private GameObject rangeObj;
	/// <summary>
	/// Profiles whose upgrade has finished but which the player has not yet selected; the list is
	/// created on the first upgrade-done event, so it may be null before then.
	/// </summary>
	private List<BuildingProfile> upgradeList;
	/// <summary>
	/// Guards only the upgrade-done subscription; Exit never removes that listener, so after the
	/// first Init it stays registered for this object's lifetime, while the other four are
	/// registered on every Init call and removed by Exit.
	/// </summary>
	private bool isRegistered = false;
	public void Init()
	{
		arrowRoot = new GameObject("ArrowRoot");
		// Creates four arrows rotated 90, 180, 270 and 360 degrees about Y, one per side of the
		// footprint; ShowArrow reads exactly four children.
		for (int i = 1; i < 5; i++)
		{
			CreateArrowObj(i * 90);
		}
		// The arrows stay hidden until a building is selected.
		arrowRoot.SetActive(false);
		//监听建造事件
		EventCenter.Instance.RegisterListener (EnumEventType.ShipBuilding, PlayDockAnimation);
		EventCenter.Instance.RegisterListener (EnumEventType.WeaponDeveloping, PlayArsenalAnimation);
		EventCenter.Instance.RegisterListener (EnumEventType.AccessoryProducing, PlayLaboratoryAnimation);
		EventCenter.Instance.RegisterListener (EnumEventType.BuildingHurt, HurtSmokeEffect);
		if (!isRegistered)
		{
			EventCenter.Instance.RegisterListener(EnumEventType.BuildingUpgradeDone, OnUpgradeDone);
			isRegistered = true;
		}
	}

	public void Exit()
	{
		EventCenter.Instance.UnRegisterListener(EnumEventType.ShipBuilding, PlayDockAnimation);
		EventCenter.Instance.UnRegisterListener(EnumEventType.WeaponDeveloping, PlayArsenalAnimation);
		EventCenter.Instance.UnRegisterListener(EnumEventType.AccessoryProducing, PlayLaboratoryAnimation);
		EventCenter.Instance.UnRegisterListener(EnumEventType.BuildingHurt, HurtSmokeEffect);
		gridRectDic.Clear();
	}

	public void OnBuildingCreated(BuildingUnitController building)
	{
		SetFrameVisible(building, true);
		// A building rebuilt while its finished upgrade is still pending gets the waiting effect
		// back, because OnUpgradeDone only shows it when the building already has a transform.
		if (upgradeList != null && upgradeList.Contains(building.GetProfile()))
		{
			ShowWaitEffect(building);
		}
		// UpgradeLeftTime above zero means an upgrade is still running, so the in-progress effect
		// is restored.
		if (building.GetProfile().UpgradeLeftTime > 0)
		{
			UpgradeStartEffect(building);
		}
	}

	private void CreateArrowObj(float angle)
	{
		GameObject arrow = Summoner.AssetManager.LoadGameObjectSync("ArrowUp");
		Transform arrowTra = arrow.transform;
		arrowTra.SetParent(arrowRoot.transform);
		arrowTra.localPosition = Vector3.zero;
		arrowTra.localEulerAngles += new Vector3(0, angle, 0);
		// Only the first arrow is measured; the offset is half its scaled width, e.g. a
		// 200-pixel-wide sprite rect at scale 1 gives a width of 200 / 100 = 2 and an offset of 1.
		if (0 == arrowOffset)
		{
			SpriteRenderer arrowSprite = arrowTra.Find("Arrow").GetComponent<SpriteRenderer>();
			arrowTextureWitdth = arrowSprite.sprite.textureRect.width / 100;
			arrowOffset = arrowTra.localScale.x * arrowTextureWitdth / 2; 
		}
	}

	private void ShowArrow(BuildingUnitController building)
	{
		Transform arrowTra = arrowRoot.transform;
		// The single arrow root moves to whichever building is selected, so only one building
		// shows arrows at a time.
		arrowTra.SetParent(building.UnitTransform);
		arrowTra.localEulerAngles = Vector3.zero;
		arrowTra.localPosition = Vector3.zero;
		for (int i = 0; i < 4; i++)
		{
			Transform child = arrowTra.GetChild(i);
			// Each arrow is pushed along its own rotated right axis, so the four spread to the
			// four sides; for Size.X 4 the distance is 3 * 4 / 2 + arrowOffset = 6 + arrowOffset.
			child.localPosition = child.right * (3 * building.Size.X / 2 + arrowOffset);
		}
		arrowRoot.SetActive(true);
	}

	public void UpgradeStartEffect(BuildingUnitController building)
	{
		string resname = GetUpgradeStartEffectName(building.Size);

		GameObject shackle = Summoner.AssetManager.LoadGameObjectPooledSync(resname);
		// Named after its resource so HideUpgradeEffect and HideWaitEffect can find it again with
		// Find.
		shackle.name = resname;
		shackle.transform.SetParent(building.UnitTransform);
		shackle.transform.localPosition = Vector3.zero;
		shackle.transform.localRotation = new Quaternion(0, 0, 0, 0);
		shackle.transform.localScale = GetUpgradeStartEffectScale(building.Size);
	}

	public void HideUpgradeEffect(BuildingUnitController building)
	{
		string resname = GetUpgradeStartEffectName(building.Size);
		// Finds the effect by the name UpgradeStartEffect gave it; if no such child exists nothing
		// happens.
		Transform shackle = building.UnitTransform.Find(resname);
		if (shackle != null)
		{
			shackle.name = resname;
			Summoner.AssetManager.DeleteAsset(shackle.gameObject);
		}
	}

	// 建筑升级的特效
	private string GetUpgradeStartEffectName(SizeData size)
	{
		// Buildings six cells wide use their own effect asset; every other size shares one.
		if (size.X == 6)
		{
			return "fx_buff_jianzhu_wancheng_keep_06";
		}
		else
		{
			return "fx_buff_jianzhu_wancheng_keep_01";
		}
	}
	
	private Vector3 GetUpgradeStartEffectScale(SizeData size)
	{
		// Size 6 gives (3, 1.8, 3) with a fixed height; other sizes scale uniformly by half the
		// width, e.g. Size.X 4 gives (2, 2, 2).
		if (size.X == 6)
		{
			return new Vector3(size.X / 2f + 0f, 1.8f, size.X / 2f + 0f);
		}
		else
		{
			return Vector3.one * size.X / 2.0f;
		}
	}
	/// <summary>
	/// Stacks the waiting effect and the upgrade effect on the same building, both scaled like the
	/// upgrade effect, and hides the info panel and the building's bubble until the player selects
	/// it.
	/// </summary>
	public void ShowWaitEffect(BuildingUnitController building)
	{
		string waitingRes = "fx_buff_jianzhu_wancheng_keep_02";
		GameObject shackle1 = Summoner.AssetManager.LoadGameObjectPooledSync(waitingRes);
		shackle1.name = waitingRes;
		shackle1.transform.SetParent(building.UnitTransform);
		shackle1.transform.localPosition = Vector3.zero;
		shackle1.transform.localRotation = new Quaternion(0, 0, 0, 0);
		shackle1.transform.localScale = GetUpgradeStartEffectScale(building.Size);

		string resname = GetUpgradeStartEffectName(building.Size);
		GameObject shackle2 = Summoner.AssetManager.LoadGameObjectPooledSync(resname);
		shackle2.name = resname;
		shackle2.transform.SetParent(building.UnitTransform);
		shackle2.transform.localPosition = Vector3.zero;
		shackle2.transform.localRotation = new Quaternion(0, 0, 0, 0);
		shackle2.transform.localScale = GetUpgradeStartEffectScale(building.Size);	

		UIBase<BuildingUI>.Instance.HideBuildingInfo();
		UIBase<BuildingUI>.Instance.SetBubbleVisible(building.GetProfile(), false);
	}

	private void HideWaitEffect(BuildingUnitController building)
	{
		string waitingRes = "fx_buff_jianzhu_wancheng_keep_02";
		// Both effects are looked up by name; either may be missing and is then skipped.
		Transform shackle1 = building.UnitTransform.Find(waitingRes);

		string resname = GetUpgradeStartEffectName(building.Size);
		Transform shackle2 = building.UnitTransform.Find(resname);
		if (shackle1 != null)
		{
			shackle1.gameObject.name = waitingRes;
			Summoner.AssetManager.DeleteAsset(shackle1.gameObject);
		}
		if (shackle2 != null)
		{
			shackle2.gameObject.name = resname;
			Summoner.AssetManager.DeleteAsset(shackle2.gameObject);
		}
	}

	private void OnUpgradeDone(GameEvent ev)
	{
		//得到的值就是单个升级完成
		BuildingUpgradeInfo upgradeInfo = (ev.Param as BuildingUpgradeInfo);
		BuildingProfile building =upgradeInfo.building;
		if (upgradeList == null)
		{
			upgradeList = new List<BuildingProfile>();
		}
		// Duplicates are ignored, so a repeated event for the same profile neither adds it twice
		// nor respawns effects.
		if (!upgradeList.Contains(building))
		{
			upgradeList.Add(building);
			// The in-progress effect is swapped for the waiting effect only when the building
			// currently has a scene object; otherwise OnBuildingCreated adds the waiting effect
			// once the object exists.
			if (building.UnitController != null && building.UnitController.UnitTransform != null)
			{
				HideUpgradeEffect(building.UnitController);
				ShowWaitEffect(building.UnitController);
			}
		}
	}
	
	public void PlayLvUpEffect(BuildingUnitController building)
	{
		GameObject fx = Summoner.AssetManager.LoadGameObjectPooledSync("fx_buff_jianzhu_wancheng_fire");
		fx.transform.SetParent(building.UnitTransform);
		fx.transform.localPosition = Vector3.zero;
		fx.transform.localRotation = new Quaternion(0, 0, 0, 0);
		// Scaled by half the building width, e.g. Size.X 4 gives a scale of 2.
		fx.transform.localScale = Vector3.one * building.Size.X / 2.0f;
		
		// Starts every particle system in the effect's hierarchy; the effect is released two
		// seconds later by RecycleEfffectObj.
		ParticleSystem[] particleSys = fx.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < particleSys.Length; i++)
		{
			particleSys[i].Play(true);
		}
		CoroutineManager.Instance.StartCoroutine(RecycleEfffectObj(2, "fx_buff_jianzhu_wancheng_fire", fx));
	}
	
	//回收对象
	private IEnumerator RecycleEfffectObj(float delay, string name, GameObject fx)
	{
		// Waits the given seconds, then restores the resource name and returns the object to the
		// asset manager; callers pass the name they loaded with.
		yield return StaticCoroutine.WaitForSecond(delay);
		fx.name = name;
		Summoner.AssetManager.DeleteAsset(fx);
	}
	
	public void ShowSelectModelEffect(BuildingUnitController selectBuilding)
	{
		// Clears whatever the previous selection showed before drawing anything new.
		StopAllModelEffect();
		// Selecting a building with a finished, pending upgrade completes it visually instead of
		// showing grids: level-up burst, waiting effects removed, bubble restored and the profile
		// dropped from upgradeList.
		if (upgradeList != null && upgradeList.Contains(selectBuilding.GetProfile()))
		{
			PlayLvUpEffect(selectBuilding);
			HideWaitEffect(selectBuilding);
			UIBase<BuildingUI>.Instance.SetBubbleVisible(selectBuilding.GetProfile(), true);
			upgradeList.Remove(selectBuilding.GetProfile());
		}
		else
		{
			// Every other building gets its grid and a translucent grey frame tint; the selected
			// one is drawn last in green with the selection extras.
			List<BuildingProfile> buildingList = Singleton<UserManager>.Instance.GetConstructionList();
			for (int i = 0; i < buildingList.Count; i++)
			{
				if (selectBuilding != buildingList[i].UnitController)
				{
					ShowGrideRect(buildingList[i].UnitController, selectBuilding, new Color(0.278f, 0.278f, 0.278f, 0.25f));
				}
			}
			ShowGrideRect(selectBuilding, selectBuilding, Color.green);
		}
	}
	
	/// <summary>
	/// Draws the cell grid and tints the frame for any building, and adds the arrows, range ring
	/// and flashing only when it is the selected one.
	/// </summary>
	private void ShowGrideRect(BuildingUnitController building, BuildingUnitController selectBuilding, Color color)
	{
		//显示建筑格子
		ShowGridRect(building);
		SetGrideColor(building.GetProfile(), color);
		//选中建筑特效
		if (building == selectBuilding)
		{
			SelectBuildingEffect(building);
		}
	}
	
	private void SelectBuildingEffect(BuildingUnitController building)
	{
		SetFrameVisible(building, true);
		SetRangeVisible(true, building);
		ShowArrow(building);
		//0.查看模式开启后，选中建筑物显示白光闪烁
		GameObject tra = building.UnitTransform.gameObject;
		// Scales the building to 1.2 over 0.2 s and, with two yoyo loops, back to its starting
		// scale once, giving a short pop.
		tra.transform.DOScale(1.2f, 0.2f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo);
		string name = tra.name;
		// The skinned mesh is looked up at a path made of the building object's own name twice,
		// Name/Name.
		Transform modelTra = tra.transform.Find(name + "/" + name);
		SkinnedMeshRenderer render = modelTra.GetComponent<SkinnedMeshRenderer>();
		//闪烁
		render.material.SetFloat("_Blend", 0.65f);
		mTween = render.material.DOFloat(1, "_Blend", 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
	}
	
	private void SetRangeVisible(bool isVisible, BuildingUnitController building = null)
	{
		if (isVisible)
		{
			// A range of zero shows no ring and leaves rangeObj as it was.
			if (building.Range == 0)
			{
				return;
			}
			rangeObj = Summoner.AssetManager.LoadGameObjectPooledSync("fx_round_attack_jianzhu_02");
			rangeObj.transform.SetParent(building.UnitTransform);
			rangeObj.transform.localPosition = Vector3.zero;
			// Range is used as a radius, so the ring's scale is twice it, e.g. Range 5 gives scale
			// 10.
			rangeObj.transform.localScale = Vector3.one * building.Range * 2;
			rangeObj.name = "fx_round_attack_jianzhu_02";
		}
		else
		{
			// Only an active ring is released; rangeObj keeps its reference after the release.
			if (rangeObj != null && rangeObj.activeSelf)
			{
				rangeObj.name = "fx_round_attack_jianzhu_02";
				Summoner.AssetManager.DeleteAsset(rangeObj);
			}
		}
	}

	public void StopAllModelEffect()
	{
		// An empty gridRectDic is taken to mean nothing is shown, and the method returns before
		// touching the tween, arrows or ring.
		if (gridRectDic.Count == 0)
		{
			return;
		}
		//1.停止闪烁
		if (mTween != null)
		{
			// Jumps the blend tween to 0.5 s, the end of its first leg where _Blend is 1, before
			// killing it, so the material is left at that value.
			mTween.Goto(0.5f);
			mTween.Kill();
		}
		HideArrow();
		SetRangeVisible(false);
		List<BuildingProfile> buildingList = Singleton<UserManager>.Instance.GetConstructionList();
		for (int i = 0; i < buildingList.Count; i++)
		{
			BuildingUnitController building = buildingList[i].UnitController;
			// Buildings that have a grid entry get their cells recycled; every building's frame is
			// reset to the grey tint either way.
			if (gridRectDic.ContainsKey(building.InstanceID))
			{
				//回收格子,并保存引用
				StoreBuildingGridRect(building);
			}
			SetGrideColor(building.GetProfile(), new Color(0.278f, 0.278f, 0.278f, 0.25f));
		}
	}

	public void BuildSuccessRemoveGrid()
	{
		// Cells stored under instance ID 0 are recycled and the entry removed; with no such entry
		// nothing happens.
		if (gridRectDic.ContainsKey(0))
		{
			RecycleGridRect(gridRectDic[0]);
			gridRectDic.Remove(0);
		}
	}

	private void SetGrideColor(BuildingProfile building, Color color)
	{
		// The frame asset name uses Size.X for both dimensions, e.g. Size.X 3 gives fx_fanwei_3x3;
		// a building without that child is left untouched.
		string resName = "fx_fanwei_" + building.Size.X + "x" + building.Size.X;
		Transform frameTransform = building.UnitController.UnitTransform.Find(resName);
		if(frameTransform == null)
		{
			return;
		}
		Renderer render = frameTransform.GetComponentInChildren<Renderer>();
		if (render != null)
		{
			render.material.SetColor("_TintColor", color);
		}
	}
	
	//回收格子,并保存
	public void StoreBuildingGridRect(BuildingUnitController building)
	{
		// Hides the grid root but keeps it under the building; the cells go back to the asset
		// manager and the list is emptied, while the dictionary entry stays so ShowGridRect can
		// refill it.
		Transform rootTransform = building.UnitTransform.Find("GridRoot");
		if (rootTransform != null)
		{
			//不能移到控制器建筑升级时控制器都要重新建筑
			rootTransform.gameObject.SetActive(false);
		}
		if (!gridRectDic.ContainsKey(building.InstanceID))
		{
			return;
		}
		List<Transform> newGridRectList = gridRectDic[building.InstanceID];
		RecycleGridRect(newGridRectList);
	}
	
	private void RecycleGridRect(List<Transform> newGridRectList)
	{
		//回收各个格子
		for (int i = 0; i < newGridRectList.Count; i++)
		{
			// Each cell gets its resource name back before release, and the list is cleared
			// afterwards so the same list can be refilled.
			newGridRectList[i].gameObject.name = "GridRect";
			Summoner.AssetManager.DeleteAsset(newGridRectList[i].gameObject);
		}
		newGridRectList.Clear();
	}

	/// <summary>
	/// Makes sure the building has a GridRoot child and a gridRectDic entry, then loads fresh cells
	/// into it; creating a new root or a new entry first discards any cells stored under instance
	/// ID 0. Cells are appended on every call, so the list only matches what is shown if
	/// StoreBuildingGridRect emptied it before.
	/// </summary>
	private void ShowGridRect(BuildingUnitController building)
	{
		//创建容器
		if (building.UnitTransform.Find("GridRoot") == null)
		{
			if (gridRectDic.ContainsKey(0))
			{
				RecycleGridRect(gridRectDic[0]);
				gridRectDic.Remove(0);
			}
			GameObject root = new GameObject("GridRoot");
			root.transform.SetParent(building.UnitTransform);
			//放新的
			if (!gridRectDic.ContainsKey(building.InstanceID))
			{
				List<Transform> list = new List<Transform>();
				gridRectDic.Add(building.InstanceID, list);
			}		
		}
		// From here the root exists, either just created or kept hidden from an earlier call.
		GameObject curRootGO = building.UnitTransform.Find("GridRoot").gameObject;
		if (!gridRectDic.ContainsKey(building.InstanceID))
		{
			if (gridRectDic.ContainsKey(0))
			{
				RecycleGridRect(gridRectDic[0]);
				gridRectDic.Remove(0);
			}
			List<Transform> newGridRectList = new List<Transform>();
			gridRectDic.Add(building.InstanceID, newGridRectList);
		}
		//list存储格子的引用,以便多次展示建筑可以直接引用，不需要多次创建
		List<Transform> gridRectList = gridRectDic[building.InstanceID];
		// Start offsets centre the grid on the building: with CellSize 1 and Size.X 3, startPosX
		// is -1.5 + 0.5 = -1, giving cells at -1, 0 and 1.
		float startPosX = -CampGridsManager.Instance.CellSize * building.Size.X / 2 + CampGridsManager.Instance.CellSize / 2f;
		float startPosY = -CampGridsManager.Instance.CellSize * building.Size.Y / 2 + CampGridsManager.Instance.CellSize / 2f;
		for (int i = 0; i < building.Size.X; i++)
		{
			for (int j = 0; j < building.Size.Y; j++)
			{
				float x = startPosX + CampGridsManager.Instance.CellSize * i;
				float y = startPosY + CampGridsManager.Instance.CellSize * j;
				GameObject go = Summoner.AssetManager.LoadGameObjectPooledSync("GridRect");
				go.transform.SetParent(curRootGO.transform);
				// The Y index maps to the local Z axis, so the cells are laid out on the ground
				// plane under the root.
				go.transform.localPosition = new Vector3(x, 0, y); 
				go.transform.localScale = new Vector3(CampGridsManager.Instance.CellSize, CampGridsManager.Instance.CellSize, 1);
				gridRectList.Add(go.transform);
			}
		}
		// Re-enables a root that StoreBuildingGridRect hid and re-anchors it at the building's
		// origin with no rotation.
		curRootGO.SetActive(true);
		curRootGO.transform.SetParent(building.UnitTransform);
		curRootGO.transform.localPosition = Vector3.zero;
		curRootGO.transform.localEulerAngles = Vector3.zero;
	}

	/// <summary>
	/// Colours the building's frame red when any stored grid cell sits where
	/// CampGridsManager.IsContentInPosition returns true, otherwise green; a building with no
	/// stored cells is green, and one without a frame is skipped.
	/// </summary>
	public void SetGridRectStatus(BuildingUnitController building)
	{
		string resName = "fx_fanwei_" + building.Size.X + "x" + building.Size.X;
		Transform gridRectTransform = building.UnitTransform.Find(resName);
		if (gridRectTransform == null)
		{
			return;
		}
		bool isContentInPos = false;
		List<Transform> gridRectList = new List<Transform>();
		if (gridRectDic.ContainsKey(building.InstanceID))
		{
			gridRectList = gridRectDic[building.InstanceID];
			for (int i = 0; i < gridRectList.Count; i++)
			{
				// Checks the cells' world positions, since they are parented under the building,
				// and stops at the first hit.
				if (CampGridsManager.Instance.IsContentInPosition(gridRectList[i].position))
				{
					isContentInPos = true;
					break;
				}
			}
		}
		
		Renderer render = gridRectTransform.GetComponentInChildren<Renderer>();
		if (render != null)
		{
			if (isContentInPos)
			{
				render.material.SetColor("_TintColor", Color.red);
			}
			else
			{
				render.material.SetColor("_TintColor", Color.green);
			}
		}
	}

	private void HideArrow()
	{
		if (null != arrowRoot)
		{
			arrowRoot.SetActive(false);
		}
	}

	public void PlayHarvestEffect(BuildingUnitController building)
	{
		// The effect asset name is built from the icon field of the item the building outputs; the
		// effect is attached under the IsStartBuildNode child and released after three seconds.
		ItemConfig resConfig = Singleton<DataCenter>.Instance.GetConfigData<ItemConfig>(building.GetProfile().ResourceOutput.ItemId);
		string effectName = "FX_GetResource_" + resConfig.icon;
		GameObject effect = Summoner.AssetManager.LoadGameObjectPooledSync(effectName);
		Transform node = building.UnitTransform.Find("IsStartBuildNode");
		effect.transform.SetParent(node);
		effect.transform.localEulerAngles = Vector3.zero;
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localScale = Vector3.one;
		CoroutineManager.Instance.StartCoroutine(RecycleEfffectObj(3, effectName, effect));
	}

	public void PlayBuildingAnimation(GameObject model, string strAniName)
	{
		string name = model.name;
		// The animated model is the child named like the model object itself; the clip is started
		// only if it is not already playing, so repeated work events do not restart it.
		Transform modelTra = model.transform.Find(name);
		Animation anim = modelTra.GetComponent<Animation> ();
		
		bool ispalying = anim.IsPlaying(strAniName);
		if (!ispalying) 
		{
			anim.Play(strAniName);
		}
	}

	/// <summary>
	/// Each of these three handlers looks up the building of a fixed type code and plays its work
	/// clip; the event itself is not read.
	/// </summary>
	private void PlayArsenalAnimation(GameEvent mEvent)
	{
		BuildingProfile building = Singleton<UserManager> .Instance.GetBuildingByType(11200);
		string strAniName = "work";
		PlayBuildingAnimation(building.UnitController.UnitTransform.gameObject, strAniName);
	}
	
	private void PlayDockAnimation(GameEvent mEvent)
	{
		BuildingProfile building = Singleton<UserManager> .Instance.GetBuildingByType(10900);
		string strAniName = "work";
		PlayBuildingAnimation(building.UnitController.UnitTransform.gameObject, strAniName);
	}
	
	private void PlayLaboratoryAnimation(GameEvent mEvent)
	{
		BuildingProfile building = Singleton<UserManager> .Instance.GetBuildingByType(11100);
		string strAniName = "work";
		PlayBuildingAnimation(building.UnitController.UnitTransform.gameObject, strAniName);
	}
	
	//显示伤害烟雾
	private void HurtSmokeEffect(GameEvent mEvent)
	{
		// The payload is the hurt or repaired BuildingProfile; BuildingRepairEvent sends it after
		// restoring full HP, which leads to the smoke-clearing branch.
		BuildingProfile building = mEvent.Param as BuildingProfile;
		SetHurtSmokeEffect(building.UnitController);
	}

	private void SetHurtSmokeEffect(BuildingUnitController building)
	{
		// Any HP below max adds smoke; exactly max removes it.
		bool isEffective = building.CurrentHp == building.MaxHp ? false : true;
		
		if (isEffective)
		{
			string strLevel = string.Empty;
			// Multiplying by 1.0f makes the ratio a float; above 0.8 picks s, above 0.4 picks m,
			// otherwise l, e.g. 50 of 100 HP is 0.5 and picks m.
			if (1.0f * building.CurrentHp / building.MaxHp > 0.8f)
			{
				strLevel = "s";
			}
			else if (1.0f * building.CurrentHp / building.MaxHp > 0.4f)
			{
				strLevel = "m";
			}
			else
			{
				strLevel = "l";
			}
			Transform smokeNode = building.UnitTransform.Find("smoke"); 
			string resName = "build_injured_" + strLevel;
			GameObject smoke = Summoner.AssetManager.LoadGameObjectPooledSync(resName);
			smoke.name = resName;
			// Each hurt event adds another smoke object, and the full-HP path removes all of them.
			smoke.transform.SetParent(smokeNode);
			smoke.transform.localPosition = Vector3.zero;
		}
		else
		{
			Transform smokeNode = building.UnitTransform.Find("smoke");
			// Walks the children from last to first, which keeps the remaining indices valid as
			// each child is released.
			for (int i = smokeNode.childCount - 1; i >= 0; i--)
			{
				GameObject go = smokeNode.GetChild(i).gameObject;
				Summoner.AssetManager.DeleteAsset(go);
			}
		}
	}

	/// <summary>
	/// The frame is created once per building, named by resource so later calls and SetGrideColor
	/// can find it, and afterwards only toggled active or inactive; hiding a building with no frame
	/// does nothing.
	/// </summary>
	public void SetFrameVisible(BuildingUnitController building, bool isVisible)
	{
		string resname = "fx_fanwei_" + building.Size.X + "x" + building.Size.X;
		Transform model = building.UnitTransform.Find(resname);
		if (isVisible)
		{
			if (model == null)
			{
				model = Summoner.AssetManager.LoadGameObjectPooledSync(resname).transform;
				model.name = resname;
				model.SetParent(building.UnitTransform);
				model.localPosition = Vector3.zero;
				model.localScale = Vector3.one;
			}
			model.gameObject.SetActive(true);
		}
		else
		{
			if (model == null)
			{
				return;
			}
			model.gameObject.SetActive(false);
		}
	}

	#region IDisposable implementation
	private bool disposedValue = false;

	/// <summary>
	/// Only marks the object disposed; listeners and effects are released by Exit and the other
	/// methods, not here.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!disposedValue)
		{
			if (disposing)
			{
			}
		}
		disposedValue = true;
	}
	
	public void Dispose()
	{
		// 不要更改此代码。请将清除代码放入以上 Dispose(bool disposing) 中。
		Dispose(true);
		GC.SuppressFinalize(this);
	}
	#endregion
}
