/*
 * Applies one configured buff from a caster to a target and turns it into property changes on that
 * target. A caller sets config, target, user and skill, then AddEffect writes add-ons or pause,
 * taunt and formation state onto the target, and RemoveEffect undoes them. Update runs the
 * per-second effects in between. Values come from the config for the current level, scaled by the
 * skill's BuffRate.
 */
using UnityEngine;
using Game.Config;

namespace Game.Battle
{
	public class Buff : IBuff
	{
		private SkillBuffConfig mConfig;
		private int level = 0;
		private float duration = 0;
		private IUnitController mTarget;
		private IUnitController mUser;
		private SkillProfile mSkillProfile;
		/// <summary>
		/// Seconds gathered since the last periodic tick; AddEffect resets it.
		/// </summary>
		private float tick = 0f;

		public Buff()
		{
		}

		public void SetConfig(SkillBuffConfig config)
		{
			mConfig = config;
			// Duration reads the level, so Level must be set before this call; with level 0
			// EffectTime becomes 0.
			EffectTime = Duration;
		}

		public SkillBuffConfig getConfig()
		{
			return mConfig;
		}

		public void SetTarget(IUnitController controller)
		{
			mTarget = controller;
		}

		public void SetUser(IUnitController controller)
		{
			mUser = controller;
		}

		public void SetSkill(SkillProfile skill)
		{
			mSkillProfile = skill;
		}

		public int Level
		{ 
			get { return level; }
			set { level = value; }
		}

		public float EffectTime
		{
			get;
			set;
		}

		public EnumBuffTarget Target
		{
			get { return mConfig.TargetType; }
		}

		public EnumBuffProfit Profit
		{
			get { return mConfig.ProfitType; }
		}

		public float BuffValue
		{
			// Needs both SetConfig and SetSkill; for example a config value of 0.2 with BuffRate
			// 1.5 gives 0.3.
			get { return mConfig.GetBuffValue(level) * mSkillProfile.BuffRate;}
		}

		public float Duration
		{
			get 
			{ 
				// Loads the config time once and caches it while it is nonzero, so a later Level
				// change keeps the cached time; level 0 or below resets it to 0.
				if (level > 0)
				{
					if (duration == 0)
					{
						duration = mConfig.GetBuffTime(level);
					}
				}
				else
				{
					duration = 0;
				}
				return duration;
			}
			set
			{ 
				duration = value;
			}
		}

		public int ID
		{
			get { return mConfig.buffId; }
		}

		public EnumBuffType Type
		{
			get{ return mConfig.BuffType;}
		}

		public string FxResource
		{
			get { return mConfig.buffFx1; }
		}

		public string Icon
		{
			get { return mConfig.buffIcon; }
		}

        public string Icon2
        {
            get { return mConfig.buffIcon2; }
        }


        public string Des
        {
            get { return mConfig.Def; }
        }

		public void Update()
		{
			switch (Type)
			{
				case EnumBuffType.ConstantDamage:
					{
						// Fires once per full second of frame time, then restarts from zero, so
						// any time beyond one second is dropped.
						tick += TimeManager.DeltaTime;
						if (tick >= 1f)
						{
							tick = 0f;
							// The per-tick amount is the add-on already stored on the target for
							// this buff type, not BuffValue.
							int value = (int)mTarget.GetPropertyAddOn(Type);
							BattleTool.Controller.BuffDoDamage(mUser, mTarget, this, value);
						}
						break;
					}
				case EnumBuffType.ConstantAddHP:
					{
						tick += TimeManager.DeltaTime;
						if (tick >= 1f)
						{
							tick = 0f;
							// Same per-second path as ConstantDamage, also passing the stored
							// add-on to BuffDoDamage.
							int value = (int)mTarget.GetPropertyAddOn(Type);
							BattleTool.Controller.BuffDoDamage(mUser, mTarget, this, value);
						}
						break;
					}
			}
		}

		public bool IsPermanent
		{
			get
			{
				// Config times of 9000 or more count as never expiring.
				return mConfig.GetBuffTime(level) >= 9000f;
			}
		}

        public EnumBuffAddOnType BuffValueType
        {
            get 
            {
                return mConfig.AddOnType;
            }
        }

		public void AddEffect()
		{
			// Refreshes remaining time and the tick so a reapplied buff starts over.
			EffectTime = Duration;
			tick = 0f;
			switch (Type)
			{
				case EnumBuffType.SpeedAddOn:
					{
						if (!(mTarget is ShipController))
							return;
                        // Speed add-on is the original speed times BuffValue; a ship in a
                        // formation (FormationID not -1) is taken out of it and its speed reset.
                        mTarget.SetPropertyAddOn(Type, mTarget.GetOrigProperty(Type) * BuffValue);
						ShipController shipCtrl = mTarget as ShipController;
						if (shipCtrl.FormationID != -1)
						{
							BattleTool.Controller.RemoveFromFormation(shipCtrl);
							shipCtrl.ResetSpeed();
						}
						break;
					}
				case EnumBuffType.PasuTarget:
					{
					    // Stops skills and weapons; a ship also leaves its formation and is
					    // paused.
					    UnitControllerBase ctrler = mTarget as UnitControllerBase;
						ctrler.IsSkillPause = true;
						ctrler.IsWeaponPause = true;
						if (mTarget is ShipController)
						{
							ShipController shipCtrl = mTarget as ShipController;
							if (shipCtrl.FormationID != -1)
							{
								BattleTool.Controller.RemoveFromFormation(shipCtrl);
							}
							shipCtrl.Pause = true;
						}
						break;
					}
				case EnumBuffType.Taunt:
					{
						if (!(mTarget is ShipController))
							return;
						ShipController shipCtrl = mTarget as ShipController;
						BattleTool.Controller.SetTauntTarget(shipCtrl);
						break;
					}
				case EnumBuffType.ImmuneDebuffAndClear:
				case EnumBuffType.ImmuneDebuff:
					{
						mTarget.SetPropertyAddOn(Type, BuffValue);
						break;
					}
				case EnumBuffType.Sheild:
					{
						float addon = 0f;
						// Shield size is a HP value times BuffValue, e.g. user MaxHp 1000 and
						// BuffValue 0.25 give 250; an unlisted damage type leaves it 0.
						switch (mSkillProfile.DamageType)
						{
							case EnumSkillDamageType.SelfMaxHp:
								{
									addon = mUser.MaxHp * BuffValue;
									break;
								}
							case EnumSkillDamageType.SelfCurrHp:
								{
									addon = mUser.CurrentHp * BuffValue;
									break;
								}
							case EnumSkillDamageType.TargetMaxHp:
								{
									addon = mTarget.MaxHp * BuffValue;
									break;
								}
							case EnumSkillDamageType.TargetCurrHp:
								{
									addon = mTarget.CurrentHp * BuffValue;
									break;
								}
						}
						mTarget.SetPropertyAddOn(Type, addon);
						break;
					}
				case EnumBuffType.CauseDamage:
				case EnumBuffType.GetDamage:
					{
						// Absolute values are written at once; other add-on types go through
						// SetPropertyAddOnLater.
						if (mConfig.AddOnType == EnumBuffAddOnType.Absolute)
						{
							mTarget.SetPropertyAddOn(Type, BuffValue);
						}
						else
						{
							mTarget.SetPropertyAddOnLater(Type, BuffValue);
						}
						break;
					}
				default:
					{
						// Absolute adds BuffValue as it is; otherwise it is a ratio of the
						// original property, e.g. original 200 and 0.1 give 20.
						if (mConfig.AddOnType == EnumBuffAddOnType.Absolute)
						{
							mTarget.SetPropertyAddOn(Type, BuffValue);
						}
						else
						{
                            mTarget.SetPropertyAddOn(Type, mTarget.GetOrigProperty(Type) * BuffValue);
						}
						break;
					}
			}
		}

		public void RemoveEffect()
		{
			// Removal also resets EffectTime from Duration.
			EffectTime = Duration;
			switch (Type)
			{
				case EnumBuffType.PasuTarget:
					{
						UnitControllerBase ctrler = mTarget as UnitControllerBase;
						ctrler.IsSkillPause = false;
						ctrler.IsWeaponPause = false;
						if (mTarget is ShipController)
						{
							ShipController shipCtrl = mTarget as ShipController;
							// Ships that left formation for good are not re-added here.
							if (!shipCtrl.IsLeaveFormationPerpetual)
							{
								BattleTool.Controller.AddToFormationReset(shipCtrl);
							}
							shipCtrl.Pause = false;
						}
						break;
					}
				case EnumBuffType.Taunt:
					{
						if (!(mTarget is ShipController))
							return;
						ShipController shipCtrl = mTarget as ShipController;
						BattleTool.Controller.CancelTanueTarget(shipCtrl);
						break;
					}
				case EnumBuffType.CauseDamage:
				case EnumBuffType.GetDamage:
					{
						if (mConfig.AddOnType == EnumBuffAddOnType.Absolute)
						{
							mTarget.SetPropertyAddOn(Type, 0f);
						}
						else
						{
							mTarget.SetPropertyAddOnLater(Type, 0f);
						}
						break;
					}
				case EnumBuffType.SpeedAddOn:
					{
						if (!(mTarget is ShipController))
							return;
						mTarget.SetPropertyAddOn(Type, 0f);
						ShipController shipCtrl = mTarget as ShipController;
						// Only ships not operating singly rejoin formation and get their speed
						// reset.
						if (!shipCtrl.IsSingleOperating)
						{
							if (!shipCtrl.IsLeaveFormationPerpetual)
							{
								BattleTool.Controller.AddToFormationReset(shipCtrl);
							}
							shipCtrl.ResetSpeed();
						}
						break;
					}
					
				default:
					{
						// Any other type, shield and immunity included, has its add-on set back to
						// zero.
						mTarget.SetPropertyAddOn(Type, 0f);
						break;
					}
			}
		}


		public float GetBuffValue(int level)
		{
			return mConfig.GetBuffValue(level);
		}

		public float GetDuration(int level)
		{
			return mConfig.GetBuffTime(level);
		}

		public IBuff Clone()
		{
			// Target and user are not copied; Level is set before SetConfig so EffectTime uses the
			// cloned level.
			IBuff buff = new Buff();
			buff.Level = level;
			buff.SetConfig(mConfig);
			buff.SetSkill(mSkillProfile);
			return buff;
		}

		public bool IsSpecialClear()
		{
			switch (Type)
			{
				case EnumBuffType.Sheild:
					{
						// A shield counts as used up once its stored add-on truncates to zero or
						// below; with no target it never clears early.
						if (mTarget != null && (int)mTarget.GetPropertyAddOn(EnumBuffType.Sheild) <= 0)
						{
							return true;
						}
						else
						{
							return false;
						}
					}
			}

			return false;
		}
	}
}
