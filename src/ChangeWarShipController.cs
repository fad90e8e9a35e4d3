/*
 * Backs the ship-change screen. Enter binds it to ChangeWarShipUI and keeps the CampMediator that
 * the sprite lookup delegates to, while the other methods read UserManager to list ship config ids
 * and check placement.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElreVik;

public class ChangeWarShipController : Controller
{
	private CampMediator mediator;

	public override void Enter(IMediator m)
	{
		base.Enter(m);
		this.mediator = (m as CampMediator);
		UIBase<ChangeWarShipUI>.Instance.SetController(this);
	}

	public override void Exit()
	{
		base.Exit();
	}

	public List<int> GetWarshipConfigIDList()
	{
		List<int> list = new List<int>();
		List<WarShipProfile> allWarShipList = Singleton<UserManager>.Instance.GetAllWarShipList();
		for (int i = 0; i < allWarShipList.Count; i++)
		{
			// Keeps only ships whose CurrentState is 0, with one entry per config id in the order
			// first seen.
			if (allWarShipList[i].CurrentState == 0 && !list.Contains(allWarShipList[i].ConfigId))
			{
				list.Add(allWarShipList[i].ConfigId);
			}
		}
		return list;
	}

	public void GetShipBGSpriteNameByStarts(Image gradientScript, int starNum)
	{
		this.mediator.GetShipBGSpriteNameByStarts(gradientScript, starNum);
	}

	public bool IsInPit(int warShipId)
	{
		// Scans PointLive2ds one by one and returns true at the first matching id.
		for (int i = 0; i < Singleton<UserManager>.Instance.PointLive2ds.Length; i++)
		{
			if (Singleton<UserManager>.Instance.PointLive2ds[i] == warShipId)
			{
				return true;
			}
		}
		return false;
	}
}
