/*
 * Plays the growing-construction look on a building's skinned mesh: it swaps in a growth material,
 * raises its _growValue as build time runs down, and shows an upgrade-style effect at the
 * building's position. SetBuildInfo must run before the first Update, since Update reads the
 * profile. When the profile's remaining build time reaches zero the component restores the
 * original material, sends the finish voice event and destroys itself, and OnDestroy releases the
 * effect.
 */
using UnityEngine;
using Game.Event;

public class BuildingEffectBehaviour : MonoBehaviour
{
	private Material originalMaterial;
	private Material buildingMaterial;
	private float leftTime;
	private SkinnedMeshRenderer mRenderer;
	private BuildingProfile mbuilding;
	private float height;
	private GameObject fx;
	public void SetBuildInfo(BuildingProfile building)
	{
		mbuilding = building;
		leftTime = building.BuildTLeftime;
		// The figure config height times ten is the largest _growValue reached.
		height = Singleton<Game.Config.DataCenter>.Instance.GetConfigData<Game.Config.ConstructionFigureConfig>(building.FigureID).height * 10;
		//这说明是刚被建起来的建筑物
		if (building.BuildTLeftime == building.BuildTime)
		{
			OldVersionVoiceInfo voiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("BASE_Build", "Ingame_Ship", null, null, null);
			EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, voiceInfo);
		}
	}

	void Start()
	{
		mRenderer = GetComponent<SkinnedMeshRenderer>();
		originalMaterial = mRenderer.material;
		//动态引用材质
		buildingMaterial = Summoner.AssetManager.LoadMaterialSync("BornBuildingEffect01");
		mRenderer.material = buildingMaterial;
		fx = Summoner.AssetManager.LoadGameObjectPooledSync(GetUpgradeStartEffectName());
		// The effect is placed in world space at the building but not parented to it.
		fx.transform.position = this.transform.position;
		fx.transform.localScale = GetUpgradeStartEffectScale();
	}
	
	void Update()
	{
		if (mbuilding.BuildTLeftime > 0)
		{
			//显示的范围 0，height 基本上0-height的范围
			float show =  (1 -leftTime *1.0f / mbuilding.BuildTime) * height ; 
			mRenderer.material.SetFloat("_growValue", show );
			// leftTime is a local copy counted down by frame time, so growth moves smoothly
			// between the profile's decrements while completion waits for the profile's own
			// counter; e.g. BuildTime 10, leftTime 4 and height 30 give (1 - 0.4) * 30 = 18.
			leftTime -= Time.deltaTime;
		}
		else
		{
			mRenderer.material = originalMaterial;
			OldVersionVoiceInfo voiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("BASE_Finish", "Ingame_Ship", null, null, null);
			EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, voiceInfo);
			Destroy(this);// 移除自身;
		}
	}
	
	void OnDestroy()
	{
		// Restores the original material even when Update already did, which also covers removal
		// before the build finishes.
		mRenderer.material = originalMaterial;
		if (fx != null)
		{
			fx.name = GetUpgradeStartEffectName();
			Summoner.AssetManager.DeleteAsset(fx);
		}
	}
	
	private string GetUpgradeStartEffectName()
	{
		if (mbuilding != null && mbuilding.Size.X == 6)
		{
			return "fx_buff_jianzhu_wancheng_keep_06";
		}
		else
		{
			return "fx_buff_jianzhu_wancheng_keep_01";
		}
	}
	
	private Vector3 GetUpgradeStartEffectScale()
	{
		if (mbuilding != null && mbuilding.Size.X == 6)
		{
			return new Vector3(mbuilding.Size.X / 2f + 0f, 1.8f, mbuilding.Size.X / 2f + 0f);
		}
		else
		{
			return Vector3.one * mbuilding.Size.X / 2.0f;
		}
	}
}
