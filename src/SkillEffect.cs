/*
 * Turns skill, missile and buff events into battle visuals: pooled bullets, warning and hit
 * effects, lasers, missile tracks and attached buff effects. Init subscribes five EventCenter
 * handlers and Clear removes them; skill use and completion only toggle a battle-UI freeze, while
 * DoSkillEffect is called directly. DoSkillEffect queues the fire effect, then picks a routine by
 * lock state and animation type. Each routine computes positions and delays from the skill's
 * shapes, controller and BulletConfig, then hands timing to coroutines, commands or
 * BattleTool/BattleEffect helpers. Missiles share two dictionaries keyed by object instance ID:
 * DoMissileEffect fills them, tracker callbacks read them, and OnCompleted or Clear empties them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Manager;
using Game.Battle;

using DG.Tweening;
using Game.Config;
using Game.Pool;
using Game.Event;
using Game.Shape;
using Game.Command;

/// <summary>
/// Not a MonoBehaviour, so every delayed step is started on the CoroutineManager singleton or
/// queued on CommandCenter rather than run by this object.
/// </summary>
public class SkillEffect
{
    /// <summary>
    /// Live missile objects keyed by GetInstanceID. Created lazily on the first missile, read by
    /// OnProcess and OnCompleted, and entries are removed when a flight completes.
    /// </summary>
    Dictionary<int, GameObject> id2missile = null;
    /// <summary>
    /// BulletConfig for each live missile, under the same instance ID as id2missile, so OnCompleted
    /// can spawn the matching hit effect after the skill itself is gone.
    /// </summary>
    Dictionary<int, BulletConfig> bulletDic = null;
    /// <summary>
    /// Construction does no work; nothing reacts to events until Init is called.
    /// </summary>
    public SkillEffect()
    {     
    }

    /// <summary>
    /// Must be paired with Clear, which unregisters exactly these five handlers.
    /// </summary>
    public void Init()
    {
        EventCenter.Instance.RegisterListener(EnumEventType.MissileAttack, OnMissileAttack);
        EventCenter.Instance.RegisterListener(EnumEventType.SkillUse, OnSkillUse);
        EventCenter.Instance.RegisterListener(EnumEventType.SkillDone, OnSkillDone);
        EventCenter.Instance.RegisterListener(EnumEventType.BuffAdd, AddBuffEffect);
        EventCenter.Instance.RegisterListener(EnumEventType.BuffRemove, RemoveBuffEffect);
    }

    void OnSkillUse(GameEvent ev)
    {
        // The event parameter must be an ISkill; any other type leaves skill null and the property
        // access below throws.
        var skill = ev.Param as ISkill;
        // A skill with no targets leaves the UI responsive, though OnSkillDone still sends the
        // unfreeze.
        if (skill.TargetList == null || skill.TargetList.Count == 0)
        {
            return;
        }             

        EventCenter.Instance.SendEvent(EnumEventType.FreezeAllBattleUIOnSkill, true);
    }

    void OnSkillDone(GameEvent ev)
    {
        // Unconditional, so an unfreeze is sent even when OnSkillUse skipped the freeze.
        EventCenter.Instance.SendEvent(EnumEventType.FreezeAllBattleUIOnSkill, false);
    }

    void OnMissileAttack(GameEvent mEvent)
    {
		// The event parameter must be a MissileInfo; its delay becomes the tracker's start delay
		// and hitPos its start position.
		var data = mEvent.Param as MissileInfo;
		DoMissileEffect(data.skill, data.delay, data.missile, data.hitPos);
    }

    /// <summary>
    /// Public entry for one skill firing. The fire effect command is queued before any bullet or
    /// area routine starts.
    /// </summary>
    public void DoSkillEffect(ISkill skill)
    {
        //发射效果
        if (skill.SpecialEffect)//特殊无雷达技能不能调用该方法
        {
            return;
        }
        SpawnFireEffect(skill);
        DoSkillAnim(skill);
    }

	/// <summary>
	/// Handles skills that are not locked on a unit: the area is taken from skill.Shapes and
	/// SkillDir. Animation types not listed here produce no visuals.
	/// </summary>
	private void DoSkillAnimNotLock(ISkill skill)
    {
        if (skill.AnimationType == EnumSkillAnimType.NL_Bomber)
        {
            DoSkill_NL_Bomber(skill);
        }
        else if (skill.AnimationType == EnumSkillAnimType.NL_Sector)
        {
            DoSkill_NL_Sector(skill);
        }
        else if (skill.AnimationType == EnumSkillAnimType.NL_Rect)
        {
            DoSkill_NL_Rect(skill);
        }
        else if(skill.AnimationType == EnumSkillAnimType.NL_Circle)
        {
            DoSkill_NL_Circle(skill);
        }
        else if (skill.AnimationType == EnumSkillAnimType.NL_SectorFish)
        {
            DoSkill_NL_SectorFish(skill);
        }
        else if (skill.AnimationType == EnumSkillAnimType.NL_RectangleFish)
        {
            DoSkill_NL_RectangleFish(skill);
        }
        else if (skill.AnimationType == EnumSkillAnimType.NL_CircleTrap)
        {
            DoSkill_NL_CircleTrap(skill);
        }
    }

    /// <summary>
    /// Shapes[0] must be a Circle, or the cast throws. SkillDir is used as a ground point here,
    /// since the fly time is measured from the controller to it.
    /// </summary>
    void DoSkill_NL_CircleTrap(ISkill skill)
    {
        var shapes = skill.Shapes;
        Circle circle = (Circle)shapes[0];
        Vector2 skillDirH = new Vector2(skill.SkillDir.x, skill.SkillDir.z);
        circle.SetParam(skill.Controller.Position2D, skillDirH.normalized);
        //区域最终半径
        float finalRadius = circle.radius;
        //技能初始延迟和飞行延迟
        float delayTime;
        float flyInterTime;

        // Fixed one-second wait before the trap bullet sets off.
        float age = 1.0f;
        delayTime = age;
        // Horizontal distance to the SkillDir point divided by bullet speed. Example: distance 20
        // and speed 10 give 2 s, so the trap effect spawns at 1 + 2 = 3 s.
        flyInterTime = Vector2.Distance(new Vector2(skill.Controller.Position.x, skill.Controller.Position.z),
            new Vector2(skill.SkillDir.x, skill.SkillDir.z)) / skill.BulletConfig.bulletSpeed;
        BattleTool.BulletFlyInter(skill, delayTime, flyInterTime, false);
        //播放特效
        BattleEffect.SpawnHitNLEffectWithScale_CirleTrap(delayTime + flyInterTime, true, skill, skill.SkillDir, Vector3.one * finalRadius);
    }

    /// <summary>
    /// Shapes[0] must be a Circle. The bullet sits at the SkillDir point, scaled to the circle
    /// radius, and disappears when the hit effect appears.
    /// </summary>
    void DoSkill_NL_Circle(ISkill skill)
    {
        var shapes = skill.Shapes;
        Circle circle = (Circle)shapes[0];
        Vector2 skillDirH = new Vector2(skill.SkillDir.x, skill.SkillDir.z);
        circle.SetParam(skill.Controller.Position2D, skillDirH.normalized);
        float radius = circle.radius;
        // ShootingSpeed serves as a delay here: both the bullet recycle and the hit effect use it.
        float delayTime = skill.GetProfile().ShootingSpeed;
        GameObject bullet = GenerateBullet(skill);
        // Parenting to the controller's parent makes SkillDir a local position in the same space
        // as the unit.
        bullet.transform.SetParent(skill.Controller.UnitTransform.parent);
        bullet.transform.localPosition = skill.SkillDir;
        bullet.transform.localScale = new Vector3(radius, radius, radius);
        BattleTool.DelayRecycleObj(bullet, bullet.name, delayTime, false);
        //播放特效
        BattleEffect.SpawnHitNLEffectWithScale(delayTime, true, skill, skill.SkillDir, new Vector3(radius, radius, radius), null, default(Quaternion), true);
    }

    /// <summary>
    /// Fills the rectangle Shapes[0] with staggered rows of warning circles. Each circle is
    /// followed by a hit effect one timeScale later, and circles fire one after another, gap
    /// seconds apart.
    /// </summary>
    void DoSkill_NL_Rect(ISkill skill)
    {
        var shapes = skill.Shapes;
        Rect2D rect2D = (Rect2D)shapes[0];
        Vector2 skillDirH = new Vector2(skill.SkillDir.x, skill.SkillDir.z);
        rect2D.SetParam(skill.Controller.Position2D, skillDirH.normalized);
        //初始延迟
        float delayTime = 0.0f;
        //单个圆攻击延迟
        float gap = 0.15f;
        //时间比率
        float timeScale = 1.0f;
        //特效圆尺寸获取....
        GameObject fx = Summoner.AssetManager.LoadGameObjectPooledSync(skill.BulletConfig.ResourcePathList[1], true);
        var effectScript = fx.GetComponent<HitEffectBehaviour>();
        float particleSize = 0;
        Vector3 effScale = Vector3.one;
        if(effectScript != null)
        {
            // EndSize doubled is used as the circle's diameter and as the spacing between circles.
            particleSize = effectScript.EndSize * 2;
            effScale = new Vector3(particleSize, particleSize, particleSize);
        }
        Summoner.AssetManager.DeleteAsset(fx);
        //区域左侧起点
        Vector2 startPos = skill.Controller.Position2D + rect2D.offSet * skillDirH.normalized;
        //垂直方向
        Vector2 vertical = new Vector2(-1.0f * skillDirH.y, skillDirH.x);
        int lineNumber = 0;
        float gapRadius = particleSize;
        if (gapRadius <= 0)
        {
            return;
        }
        // Counts how many effect circles fit across the width. The step is then stretched so that
        // columnCount steps cover the width exactly. Example: width 10 and size 3 give columnCount
        // 3 and a step of 3.33.
        int columnCount = (int)(rect2D.width / gapRadius);
        gapRadius = rect2D.width / columnCount;
        // Moves the start half the width to one side. Columns then sit at i steps from there, i =
        // 1..columnCount. With width 10 and step 3.33 that gives -1.67, 1.67 and 5 from the centre
        // line.
        startPos = startPos - vertical.normalized * gapRadius * columnCount / 2;
        //列数为columnCount
            for (float length = rect2D.offSet; length < rect2D.length; length += gapRadius)
            {
                for (int i = 1; i <= columnCount; i++)
                {
                    float offset = 0.0f;
                    // Even columns are pushed half a step forward, giving a staggered, brick-like
                    // pattern.
                    if(i % 2 == 0)
                    {
                        offset = gapRadius / 2;
                    }
                    Vector2 effPos = startPos + vertical.normalized * gapRadius * i + skillDirH.normalized * (length + offset);
                Vector3 actualPos = new Vector3(effPos.x, 0.0f, effPos.y);
                // lineNumber counts circles, not rows, so every circle starts 0.15 s after the
                // previous one. With 3 columns, the first circle of the second row starts at 0.45
                // s.
                float actualDelay = delayTime + gap * lineNumber;
                BattleEffect.SpawnHitNLWarnEffect(actualDelay, timeScale, actualPos, effScale);
                BattleEffect.SpawnHitNLEffect(actualDelay + timeScale, true, skill, actualPos);
                    lineNumber++;
                }
            }
    }

    /// <summary>
    /// Fires a fan of real bullets across the Sector in Shapes[0], each flying the full radius with
    /// its own damage detector.
    /// </summary>
    void DoSkill_NL_SectorFish(ISkill skill)
    {
        var shapes = skill.Shapes;
        Sector sector = (Sector)shapes[0];
        Vector2 skillDirH = new Vector2(skill.SkillDir.x, skill.SkillDir.z);
        sector.SetParam(skill.Controller.Position2D, skillDirH);
        //播放特效
        float degree = Mathf.Atan2(skillDirH.y, skillDirH.x) * 180 / Mathf.PI;
        float start_degree = degree - sector.angle / 2;
        // BulletNumber acts as the angular spacing here, not a count. Example: angle 60 and
        // BulletNumber 20 give 1 + 3 = 4 bullets at 20-degree steps, from -30 to +30 around the
        // heading.
        int bullet_num = 1 + (int)Mathf.Floor(sector.angle / skill.GetProfile().BulletNumber);
        Vector3[] targets = new Vector3[bullet_num];
        // A single bullet goes straight along the heading, which also avoids dividing by
        // bullet_num - 1 = 0.
        if (bullet_num == 1)
        {
            float current_degree = start_degree + sector.angle / 2;
            var x = Mathf.Cos(current_degree * Mathf.PI / 180) * sector.radius;
            var y = Mathf.Sin(current_degree * Mathf.PI / 180) * sector.radius;
            Vector3 target = new Vector3(skill.Controller.Position.x + x, 0, skill.Controller.Position.z + y);
            targets[0] = target;
        }
        else
        {
            float subdegree = sector.angle / (bullet_num - 1);
            for (int i = 0; i < bullet_num; i++)
            {
                float current_degree = start_degree + i * subdegree;
                var x = Mathf.Cos(current_degree * Mathf.PI / 180) * sector.radius;
                var y = Mathf.Sin(current_degree * Mathf.PI / 180) * sector.radius;
                Vector3 target = new Vector3(skill.Controller.Position.x + x, 0, skill.Controller.Position.z + y);
                targets[i] = target;
            }
        }

        for (int i = 0; i < bullet_num; i++)
        {
            Vector3 target = targets[i];
            GameObject bullet = GenerateBullet(skill);
            // Detached to world space before aiming, so LookAt and the position below are world
            // values.
            bullet.transform.SetParent(null);
            bullet.transform.LookAt(target);
            // Each bullet starts 5 units out from the controller along its own heading.
            bullet.transform.position = skill.Controller.Position + bullet.transform.forward.normalized * 5;
            // Every bullet in the fan gets the same fly time, so all reach the sector edge
            // together.
            float flyTime = sector.radius / skill.BulletConfig.bulletSpeed;
            //检测伤害
            BattleTool.GenerateDetectorSkillBullet(skill, bullet.transform, flyTime);
            BattleTool.BulletFly(false, bullet.transform, flyTime, skill.BulletConfig, false);
        }
    }

    /// <summary>
    /// Fires BulletNumber bullets along the rectangle in Shapes[0] through
    /// BattleTool.BulletFlyInter, with ShootingSpeed as the spacing in seconds.
    /// </summary>
    void DoSkill_NL_RectangleFish(ISkill skill)
    {
        var shapes = skill.Shapes;
        Rect2D rect2D = (Rect2D)shapes[0];
        Vector2 skillDirH = new Vector2(skill.SkillDir.x, skill.SkillDir.z);
        rect2D.SetParam(skill.Controller.Position2D, skillDirH.normalized);
        int bulletCount = skill.GetProfile().BulletNumber;
        float gap = skill.GetProfile().ShootingSpeed;
        Vector3 dir = skill.SkillDir.normalized;
        for (int i = 0; i < bulletCount; i++)
        {
            // One-second lead-in plus gap per bullet. Example: gap 0.2 gives starts at 1.0, 1.2
            // and 1.4 s.
            float timeDelay = gap * i + 1;
            // Each bullet takes the rectangle length at bullet speed, so the whole volley lasts as
            // long as one bullet plus the stagger.
            float flyTime = rect2D.length / skill.BulletConfig.bulletSpeed;
            BattleTool.BulletFlyInter(skill, timeDelay, flyTime, true);
        }
    }

    /// <summary>
    /// Covers the Sector in Shapes[0] with rings of warning circles. Each circle is followed by a
    /// hit effect; inner rings fire first and each later ring 0.5 s after the one before.
    /// </summary>
    void DoSkill_NL_Sector(ISkill skill)
    {
        var shapes = skill.Shapes;
        Sector sector = (Sector)shapes[0];
        Vector2 skillDirH = new Vector2(skill.SkillDir.x, skill.SkillDir.z);
        sector.SetParam(skill.Controller.Position2D, skillDirH);
        //特效圆尺寸获取....
        GameObject fx = Summoner.AssetManager.LoadGameObjectPooledSync(skill.BulletConfig.ResourcePathList[1], true);
        var effectScript = fx.GetComponent<HitEffectBehaviour>();
        float particleSize = 0;
        Vector3 effScale = Vector3.one;
        if (effectScript != null)
        {
            particleSize = effectScript.EndSize * 2;
            effScale = new Vector3(particleSize, particleSize, particleSize);
        }
        Summoner.AssetManager.DeleteAsset(fx);

        float degree = Mathf.Atan2(skillDirH.y, skillDirH.x) * 180 / Mathf.PI;
        float start_degree = degree - sector.angle / 2;

        float effectDelay = 0.0f;
        float effectTime = 1.5f;
        float effectGap = 0.5f;

        int marked = 0;
        float currentDegree = start_degree;

        // Ring spacing is the size truncated to an integer, so any size below 1 returns here. That
        // also keeps the loop below from stepping by zero.
        if ((int)particleSize <= 0)
        {
            return;
        }
        // Rings at whole multiples of the size while inside the radius. Example: size 3 and radius
        // 10 give rings at 3, 6 and 9.
        for (int length = (int)particleSize; length < sector.radius; length += (int)particleSize)
        {
            //越是往外，圆越密集，因此攻击时间越稀疏
            int groupNum = marked + 1;
            // Ring k holds k + 1 points spread strictly inside the angle, so the edges are
            // excluded. Example: a 90-degree sector puts one point at 45 degrees on ring 0, then
            // two points at 30 and 60 degrees on ring 1.
            float subdegree = sector.angle / (groupNum + 1);
            for (int i = 1; i <= groupNum; i++)
            {
                currentDegree = start_degree + i * subdegree;
                var x = Mathf.Cos(currentDegree * Mathf.PI / 180) * length;
                var y = Mathf.Sin(currentDegree * Mathf.PI / 180) * length;
                Vector3 effectPos = new Vector3(skill.Controller.Position.x + x, 0, skill.Controller.Position.z + y);
                // Every point of one ring shares the same delay; the warning lasts effectTime (1.5
                // s) before its hit.
                float actualDelay = effectDelay + effectGap * marked;
                BattleEffect.SpawnHitNLWarnEffect(actualDelay, effectTime, effectPos, effScale);
                BattleEffect.SpawnHitNLEffect(actualDelay + effectTime, true, skill, effectPos);
            }
            marked++;
        }
    }


    /// <summary>
    /// Drops BulletNumber bombs at random points inside the Circle centred on the SkillDir point.
    /// Each bomb is a queued path-flight command, released ShootingSpeed seconds after the previous
    /// one.
    /// </summary>
    void DoSkill_NL_Bomber(ISkill skill)
    {
        var shapes = skill.Shapes;
        Circle circle = (Circle)shapes[0];
        circle.SetParam(new Vector2(skill.SkillDir.x, skill.SkillDir.z), Vector2.zero);

        int bomb_number = skill.GetProfile().BulletNumber;
        float gap = skill.GetProfile().ShootingSpeed;

        for (int i = 0; i < bomb_number; i++)
        {
            //在圆内随机爆炸点
            float RandomAngle = UnityEngine.Random.Range(0, 360);
            // The radius is drawn uniformly, not the area, so points cluster toward the centre.
            float RandomLength = UnityEngine.Random.Range(0f, circle.radius);
            var x = Mathf.Cos(RandomAngle * Mathf.PI / 180) * RandomLength;
            var y = Mathf.Sin(RandomAngle * Mathf.PI / 180) * RandomLength;
            Vector3 target = new Vector3(skill.SkillDir.x + x, skill.SkillDir.y, skill.SkillDir.z + y);
            float distance = Vector3.Distance(target, skill.Controller.Position);
            // Midpoint between shooter and bomb point. It is raised by distance / 30 to form the
            // arc's control point; a 30-unit throw arcs 1 unit up.
            Vector3 terminalNode = skill.Controller.Position + (target - skill.Controller.Position).normalized * distance / 2;
            terminalNode = new Vector3(terminalNode.x, terminalNode.y + distance / 30, terminalNode.z);
            //获取贝塞尔曲线的路径点集合
            Vector3[] controlList = new Vector3[2];
            controlList[0] = terminalNode;
            controlList[1] = target;
            // Commands come from the shared ObjectPool and are handed to CommandCenter, which runs
            // them.
            IManagedObj command = ObjectPool.Instance.Get(typeof(BulletByPathFlyCommand));
            BulletByPathFlyCommand fleetFlyCommand = command as BulletByPathFlyCommand;
            fleetFlyCommand.SetParam(skill.BulletConfig, skill.Controller.UnitTransform, skill, controlList, new float[] { skill.BulletConfig.bulletSpeed, skill.BulletConfig.bulletSpeed }, gap * i, 10);
            CommandCenter.Instance.AddCommand(fleetFlyCommand);
        }
    }

	/// <summary>
	/// Locked skills act on skill.TargetList, and every branch below reads it, so it must not be
	/// null. Missile2/3 and the AOE/SelfBuff types handle all targets together. Bomber aims once at
	/// a blended point, and the rest fire once per target.
	/// </summary>
	private void DoSkillAnim(ISkill skill)
    {
        if(skill.IsLock() == false)
        {
            DoSkillAnimNotLock(skill);
            return;
        }
		// The pairs are (wait before hits, life of the launch effect): Missile2 waits 1 s and
		// keeps its launch effect 2 s, Missile3 2.5 s and 6 s.
		if (skill.AnimationType == EnumSkillAnimType.Missile2 || skill.AnimationType == EnumSkillAnimType.Missile3)
        {
            switch (skill.AnimationType)
            {
                case EnumSkillAnimType.Missile2:
                    DoMissile2Effect(skill, skill.TargetList, 1,2);
                    break;
                case EnumSkillAnimType.Missile3:
                    DoMissile2Effect(skill, skill.TargetList, 2.5f, 6);
                    break;
            }
        }
		else if (skill.AnimationType == EnumSkillAnimType.AOEVertical)
		{
			DoVerticalAOEEffect(skill, skill.TargetList, 1, 2);
		}
        else if (skill.AnimationType == EnumSkillAnimType.AOEShot)
        {
            DoShotBomEffect(skill, skill.TargetList, 1.5f,2);
        }
        else if (skill.AnimationType == EnumSkillAnimType.AOEShot2)
        {
            DoShotBomEffect2(skill, skill.TargetList, 1.5f, 2);
        }
        else if (skill.AnimationType == EnumSkillAnimType.AOEDouble)
        {
            DoDoubleAOEEffect(skill, skill.TargetList, 1.5f, 2);
        }                    
        else if (skill.AnimationType == EnumSkillAnimType.SelfBuff)
        {
            DoSelfBuff(skill, skill.TargetList, 1f);
        }
        else if (skill.AnimationType != EnumSkillAnimType.Bomber)
        {
            // Fly time per target is straight-line distance over skill.Speed, and each animation
            // type receives it as its delay.
            for (int i = 0; i < skill.TargetList.Count; ++i)
            {
				IUnitController target = skill.TargetList[i];
				float distance = Vector3.Distance(skill.TargetList[i].Position, skill.Controller.Position);
				float flyTime = distance / skill.Speed;

                switch (skill.AnimationType)
                {
                    case EnumSkillAnimType.Gun:                
                        DoGunEffect(skill, flyTime, target);
                        break;
                    case EnumSkillAnimType.Torpedo:
                        DoGunEffect(skill, flyTime, target, true);
                        break;
                    case EnumSkillAnimType.Laser:
                            DoLaserEffect(skill, flyTime, target.UnitTransform);
                        break;
                    case EnumSkillAnimType.Missile:
                        DoMissileEffect(skill, flyTime, target.UnitTransform, skill.GetMissilePos());
                        break;
                    case EnumSkillAnimType.LaserSingle:
                        DoSingleLaserEffect(skill, flyTime, target.UnitTransform);
                        break;
                    case EnumSkillAnimType.LockSkill:
                        DoLockSkill(skill, flyTime, target.UnitTransform);
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            // Blends targets by repeatedly averaging the running point with the next one, so later
            // targets weigh more. For A, B, C the aim point is A/4 + B/4 + C/2.
            if (skill.TargetList.Count == 0) return;
            Vector3 targetPos = skill.TargetList[0].Position;

            if (skill.TargetList.Count > 1)
            {
                for (int i = 1; i < skill.TargetList.Count; ++i)
                {
                    var target = skill.TargetList[i];
                    targetPos = targetPos + target.Position;
                    targetPos = targetPos / 2;
                }
            }

            float distance = Vector3.Distance(targetPos, skill.Controller.Position);
            float flyTime = distance / skill.Speed;
            DoBomberEffect(skill, flyTime, targetPos);
        }
    }

    /// <summary>
    /// Only a hit effect at the target after the fly time; no projectile is spawned. The target
    /// transform is also passed to SpawnHitEffect.
    /// </summary>
    void DoLockSkill(ISkill skill, float delay, Transform target)
    {
        BattleEffect.SpawnHitEffect(delay, true, target.position, skill.BulletConfig, null, default(Quaternion), target);
    }

    void DoSelfBuff(ISkill skill, List<IUnitController> targetList, float waitTime)
    {
        // Runs through the CoroutineManager singleton because this class cannot start coroutines
        // itself.
        Singleton<CoroutineManager>.Instance.StartCoroutine(DoSelfBuff1(skill, targetList, waitTime));
    }

    IEnumerator DoSelfBuff1(ISkill skill, List<IUnitController> targetList, float waitTime)
    {
        // After the wait, the target list is read as it is then, not as it was when the skill
        // fired.
        yield return StaticCoroutine.WaitForSecond(waitTime);

        for (int i = 0; i < targetList.Count; ++i)
        {
            // ResourcePathList slot 2 is the follow effect attached to targets; it is renamed to
            // its path, as every pooled object here is before recycling, and recycled after 3 s.
            GameObject fxSelfBuff = Summoner.AssetManager.LoadGameObjectPooledSync(skill.BulletConfig.ResourcePathList[2],true);
            fxSelfBuff.name = skill.BulletConfig.ResourcePathList[2];
            var script = SkillHitFollowObject.Get(fxSelfBuff);
            script.SetTarget(targetList[i].UnitTransform);
            fxSelfBuff.transform.position = targetList[i].Position;
            fxSelfBuff.transform.eulerAngles = Vector3.zero;
            BattleTool.DelayRecycleObj(fxSelfBuff, fxSelfBuff.name, 3f, false);
        }
    }

    /// <summary>
    /// 特殊技能 出生 死亡环绕特效
    /// </summary>
    public void doSkillHuanEffect(ISkill skill)
    {
        // An empty name, when there is no controller or ring count 0, means no ring effect at all.
        var skillHuanEffName = getSkillHuanName(true, skill);
        if (skillHuanEffName == string.Empty)
        {
            return;
        }

        // offTime becomes the time the ring stays up before its closing animation: fixed for
        // Missile2/3, otherwise taken from target fly times.
        float offTime = 0;
        if (skill.AnimationType == EnumSkillAnimType.Missile2 || skill.AnimationType == EnumSkillAnimType.Missile3)
        {
            switch (skill.AnimationType)
            {
                case EnumSkillAnimType.Missile2:
                    offTime = 2f;
                    break;
                case EnumSkillAnimType.Missile3:
                    offTime = 6f;
                    break;
            }
        }
        else if (skill.AnimationType != EnumSkillAnimType.Bomber)
        {

            // For ordinary locked skills the ring lasts as long as the slowest projectile.
            for (int i = 0; i < skill.TargetList.Count; ++i)
            {
                IUnitController target = skill.TargetList[i];
                float distance = Vector3.Distance(skill.TargetList[i].Position, skill.Controller.Position);
                float flyTime = distance / skill.Speed;
                if (flyTime > offTime)
                {
                    offTime = flyTime;
                }
            }
        }
        else
        {
            // Bomber reuses the blended aim point from DoSkillAnim. With no targets the ring is
            // not shown at all.
            if (skill.TargetList.Count == 0) return;
            Vector3 targetPos = skill.TargetList[0].Position;

            if (skill.TargetList.Count > 1)
            {
                for (int i = 1; i < skill.TargetList.Count; ++i)
                {
                    var target = skill.TargetList[i];
                    targetPos = targetPos + target.Position;
                    targetPos = targetPos / 2;
                }
            }

            float distance = Vector3.Distance(targetPos, skill.Controller.Position);
            float flyTime = distance / skill.Speed;
            offTime = flyTime;
        }

        // Zero means no targets for a non-bomber skill, or zero distances; a fixed 4 s is used
        // then. Otherwise 0.5 s is added per target: a 3 s flight with 2 targets gives 4 s, and
        // Missile2 with 3 targets gives 3.5 s.
        if (offTime == 0)
        {
            offTime = 4;
        }
        else
        {
            offTime = offTime+ skill.TargetList.Count*0.5f;
        }

        // The ring prefab holds an Animation on child "474" that plays the born and dead clips,
        // and a "474/huan" child whose scale is reset on every use.
        var huanObj = Summoner.AssetManager.LoadGameObjectPooledSync("Fire_skillhuan", true);
        var anim = huanObj.transform.Find("474").transform.GetComponent<Animation>();
        huanObj.transform.Find("474/huan").localScale = new Vector3(0.05f, 0.05f, 0.1500004f);
        anim.Play(skillHuanEffName);

        // SetParent with worldPositionStays false keeps this zero local position, so the ring sits
        // on the unit's origin.
        huanObj.transform.localPosition = Vector3.zero;
        huanObj.transform.SetParent(skill.Controller.UnitTransform, false);
        // The closing clip starts at offTime and the object goes back to the pool 0.54 s later,
        // leaving the clip time to play.
        Singleton<CoroutineManager>.Instance.StartCoroutine(doSkillHuanStore(huanObj, offTime+0.54f));
        Singleton<CoroutineManager>.Instance.StartCoroutine(doSkillHuanHide(skill, huanObj, offTime));
    }

    /// <summary>
    /// The dead clip name is worked out again when the wait ends, from the controller's ring count
    /// at that moment.
    /// </summary>
    IEnumerator doSkillHuanHide(ISkill skill, GameObject huanObj, float delay)
    {
        yield return StaticCoroutine.WaitForSecond(delay);
        if (huanObj != null)
        {
            var anim = huanObj.transform.Find("474").transform.GetComponent<Animation>();
            string huanEffName = getSkillHuanName(false, skill);
            anim.Play(huanEffName);
        }
    }

    /// <summary>
    /// The name is restored to the prefab path before DeleteAsset, matching how every pooled object
    /// is returned in this class.
    /// </summary>
    IEnumerator doSkillHuanStore(GameObject huanObj, float delay)
    {
        yield return StaticCoroutine.WaitForSecond(delay);
        if (huanObj != null)
        {
            huanObj.name = "Fire_skillhuan";
            Summoner.AssetManager.DeleteAsset(huanObj);
        }
    }

    /// <summary>
    /// Clip name from the controller's ring count, clamped to 5. Count 3 gives "huan_born002"; 8
    /// clamps to 5 and gives "huan_born004". Count 0 yields an empty name.
    /// </summary>
    string getSkillHuanName(bool isBorn, ISkill skill)
    {
        if(skill.Controller == null)
        {
            return string.Empty;
        }
        var index = skill.Controller.GetSkillHuanNum();
        if (index == 0)
        {
            return string.Empty;
        }
        if (index >= 6)
        {
            index = 5;
        }
        return (isBorn?"huan_born00":"huan_dead00") + (index - 1).ToString();
    }

    /// <summary>
    /// The incoming delay is the target's fly time and is passed through as such; the bullet itself
    /// appears after a fixed one-second wait.
    /// </summary>
    void DoGunEffect(ISkill skill, float delay, IUnitController target, bool isTorpedo = false)
    {
        float missileFlyTime = 0;
            missileFlyTime = 1f;
        Singleton<CoroutineManager>.Instance.StartCoroutine(SpawnBullet(skill, delay, target, isTorpedo, missileFlyTime));
    }

    /// <summary>
    /// Waits del seconds, then fires one bullet that flies for flyTime seconds toward the target.
    /// </summary>
    IEnumerator SpawnBullet(ISkill skill, float flyTime, IUnitController target, bool isTorpedo = false, float del = 1)
    {
        yield return StaticCoroutine.WaitForSecond(del);
        GameObject bullet = GenerateBullet(skill);
        // Detached to world space so the bullet does not move with the shooter.
        bullet.transform.SetParent(null);
        if (isTorpedo)
        {
            // Torpedoes start at the unit's own height; other bullets start one unit above it.
            bullet.transform.position = skill.Controller.Position;
        }
        else
        {
            bullet.transform.position = skill.Controller.Position + Vector3.up;
        }
        // Aims ahead of the target by CurrentSpeed units along its forward. A target at speed 4 is
        // led 4 units.
        bullet.transform.forward = target.UnitTransform.position + target.CurrentSpeed * target.UnitTransform.forward.normalized - bullet.transform.position;
        BattleTool.BulletFly(false, bullet.transform, flyTime, skill.BulletConfig, true, false, target.UnitTransform);
        yield break;
    }

    /// <summary>
    /// The beam appears after a fixed 1.42 s wait.
    /// </summary>
    void DoSingleLaserEffect(ISkill skill, float delay, Transform target)
    {
        Singleton<CoroutineManager>.Instance.StartCoroutine(DoSingleLaserEffect2(skill, delay, target));
    }

    IEnumerator DoSingleLaserEffect2(ISkill skill, float delay, Transform target)
    {
        yield return StaticCoroutine.WaitForSecond(1.42f);

        GameObject laserObj = GenerateBullet(skill);
        // The beam first points at a helper object, which DOTween slides from the shooter to the
        // target in 0.1 s so the beam appears to extend.
        GameObject helper = new GameObject("LaserPosition");
        helper.SetActive(true);
        helper.transform.position = new Vector3(skill.Controller.Position.x, skill.Controller.Position.y, skill.Controller.Position.z);
        // The helper lives in the shooter's parent space, beside the unit.
        helper.transform.SetParent(skill.Controller.UnitTransform.parent);
        LaserEndBehaviour laser = laserObj.GetComponent<LaserEndBehaviour>();
        laser.SetTarget(helper.transform);

        // When the tween ends, the beam locks on the target itself. The helper is moved back to
        // the shooter and turned toward the target only to capture that heading for the hit
        // effect's rotation, then destroyed.
        helper.transform.DOMove(target.position, 0.1f).OnComplete(() => {
            laser.SetTarget(target);
            helper.transform.position = new Vector3(skill.Controller.Position.x, skill.Controller.Position.y, skill.Controller.Position.z);
            helper.transform.LookAt(target);
            Vector3 eulerAngles = helper.transform.rotation.eulerAngles;
            GameObject.DestroyObject(helper);
            BattleEffect.SpawnHitEffect(0, true, target.position, skill.BulletConfig, null, Quaternion.Euler(eulerAngles));
        });

        // Queued right after the tween starts, so the 0.5 s counts from the start of the beam.
        BattleTool.DelayRecycleObj(laserObj, laserObj.name, 0.5f);
    }

    /// <summary>
    /// Beam and hit effect appear at once; the beam is recycled when the fly time has passed.
    /// </summary>
    void DoLaserEffect(ISkill skill, float delay, Transform target)
    {
        GameObject laserObj = GenerateBullet(skill);

        LaserEndBehaviour laser = laserObj.GetComponent<LaserEndBehaviour>();
        laser.SetTarget(target);
        BattleTool.DelayRecycleObj(laserObj, laserObj.name, delay);

        BattleEffect.SpawnHitEffect(0, true, target.position, skill.BulletConfig);
    }

    /// <summary>
    /// Starts one tracked missile. The tracker moves it through OnProcess and finishes it through
    /// OnCompleted, both keyed by the bullet's instance ID.
    /// </summary>
    void DoMissileEffect(ISkill skill, float delay, Transform target, Vector3 startPos)
    {
        if (id2missile == null)
        {
            id2missile = new Dictionary<int, GameObject>();
        }

        GameObject bullet = GenerateBullet(skill);
        if (bulletDic == null)
        {
            bulletDic = new Dictionary<int, BulletConfig>();
        }
        // Dictionary.Add throws if the ID is already present, so an entry must be removed in
        // OnCompleted or Clear before the same object's ID is added again.
        bulletDic.Add(bullet.GetInstanceID(), skill.BulletConfig);
        id2missile[bullet.GetInstanceID()] = bullet;
        // MissileTrackList must not be empty: Random.Range(0, Count) excludes Count and returns 0
        // for an empty list. The chosen track name is stored on skill.BulletConfig, then loaded as
        // a .txt config.
        skill.BulletConfig.missileTrack = "missileTrack" + skill.BulletConfig.MissileTrackList[UnityEngine.Random.Range(0, skill.BulletConfig.MissileTrackList.Count)];
        string content = Summoner.AssetManager.LoadConfigSync(skill.BulletConfig.missileTrack, ".txt");
        Summoner.MissileTrackerMgr.CreateMisslieTracker(bullet.GetInstanceID(), startPos, target, content, delay, OnProcess, OnCompleted);
    }

    void DoDoubleAOEEffect(ISkill skill, List<IUnitController> targets, float waitTime, float fxTime)
    {
        // Null or empty target lists spawn nothing.
        if (targets == null || targets.Count == 0)
        {
            return;
        }
        GameObject bullet = GenerateBullet(skill);
        // One bullet facing the first target only, recycled after 2 s.
        bullet.transform.LookAt(targets[0].UnitTransform);
        BattleTool.DelayRecycleObj(bullet, bullet.name, 2, true);
    }

    void DoShotBomEffect(ISkill skill, List<IUnitController> targets, float waitTime, float fxTime)
    {
        // The skill must be the concrete Skill type and Shapes[0] a Rect2D, or the casts throw.
        Skill skill2= (Skill)skill;
        Vector2 player_pos = skill.Controller.Position2D;
        Vector2 skill_dir;
        skill_dir = new Vector2(skill2.SkillDir.x, skill2.SkillDir.z);
        Vector2 vertical = new Vector2(-1.0f * skill_dir.y, skill_dir.x);
        Rect2D rect2D = (Rect2D)skill.Shapes[0];
        float time = rect2D.length / skill.BulletConfig.bulletSpeed;
        // Lead-in equal to covering 7 units at bullet speed.
        float delayTime = 7/skill.BulletConfig.bulletSpeed;
        int row = 5;
        int column = 4;
        // Example: length 50 and speed 10 give time 5 and row_gap 1; row 2 then gets 2 + 0.7 plus
        // up to 0.5 s of random jitter.
        float row_gap = time / row;
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                // column/2 is integer 2, so the four columns sit at perpendicular offsets 4, 2, 0
                // and -2 from the shooter.
                Vector2 start_pos = player_pos + vertical.normalized * 2 * (column/2 - j);
                // End point: one row-length forward plus SkillDir scaled by 7, using its raw
                // length rather than a normalized one.
                Vector2 end_pos = start_pos + skill_dir.normalized * (rect2D.length / row) + skill_dir * 7;
                Vector3 end_pos2 = new Vector3(end_pos.x,0, end_pos.y);
                float randomTime = UnityEngine.Random.Range(0, row_gap/2);
                float current_delay_time = (row_gap) * i + delayTime+ randomTime;
                GameObject bullet = GenerateBullet(skill);
                bullet.transform.position = new Vector3(start_pos.x, 0, start_pos.y);
                bullet.transform.LookAt(end_pos2);
                // current_delay_time goes where other BulletFly calls pass a fly time, so later
                // rows and random jitter give larger values.
                BattleTool.BulletFly(true, bullet.transform, current_delay_time, skill.BulletConfig, true);
            }
        }
    }

    /// <summary>
    /// Three follow-flight bullets per target. They are lined up along the unit's forward and
    /// released 0.15 s apart across all targets.
    /// </summary>
    void DoShotBomEffect2(ISkill skill, List<IUnitController> targets, float waitTime, float fxTime)
    {
        Skill skill2 = (Skill)skill;
        Vector3 player_pos = skill.Controller.UnitTransform.localPosition;
        int i = 0;
        // total is used to centre the line: 2 targets give 6 bullets at offsets -3 to 2.
        int total = targets.Count*3;



        float[] speeds = new float[2];
        float[] delays = new float[2];
        // Two speed phases handed to each command: a slow one at 1/20 of bullet speed with 0.3,
        // then full speed with 0.8.
        speeds[0] = skill.BulletConfig.bulletSpeed / 20;
        delays[0] = 0.3f;
        speeds[1] = skill.BulletConfig.bulletSpeed;
        delays[1] = 0.8f;


        foreach (var item in targets)
        {
            for (int k = 0; k < 3; k++)
            {
                // Each bullet starts 5 units above the unit, offset along its forward by its
                // running index.
                var bpos = new Vector3(player_pos.x, player_pos.y + 5, player_pos.z) + skill.Controller.UnitTransform.forward * (i - total / 2);
                Vector3[] posList = new Vector3[1];
                posList[0] = bpos;
                IManagedObj command = ObjectPool.Instance.Get(typeof(BulletFollowFlyCommand));
                BulletFollowFlyCommand bulletFollowFlyCommand = command as BulletFollowFlyCommand;
                // i keeps counting across targets, so the release stagger i * 0.15 runs over the
                // whole volley.
                bulletFollowFlyCommand.SetParam(skill.BulletConfig, skill.Controller.UnitTransform, item.UnitTransform,  3.5f, true, i*0.15f, posList,delays,speeds);
                CommandCenter.Instance.AddCommand(bulletFollowFlyCommand);
                i++;
            }
        }
    }

    void DoVerticalAOEEffect(ISkill player, List<IUnitController> targets, float waitTime, float fxTime)
    {
        // One coroutine per target; each puts a follow effect on it after waitTime plus 0.5 s.
        for (int i = 0; i < targets.Count; ++i)
        {
            Singleton<CoroutineManager>.Instance.StartCoroutine(DealayVerticalHit(player, targets[i].UnitTransform, waitTime));
        }
    }

    void DoMissile2Effect(ISkill skill, List<IUnitController> targets, float waitTime, float fxTime)
    {
        // ResourcePathList slot 0 is used as a launch effect attached to the shooter, with trails
        // cleared, and recycled after fxTime.
        GameObject phase1 = Summoner.AssetManager.LoadGameObjectPooledSync(skill.BulletConfig.ResourcePathList[0],true);
        phase1.name = skill.BulletConfig.ResourcePathList[0];
        phase1.transform.parent = skill.Controller.UnitTransform;
        phase1.transform.localPosition = Vector3.zero;
        phase1.transform.localEulerAngles = Vector3.zero;
        CommonFunction.ClearTrail(phase1.transform);
        BattleTool.DelayRecycleObj(phase1, phase1.name, fxTime, true);

        // Each target then gets its own delayed hit effect from DealayMissileHit.
        for (int i = 0; i < targets.Count; ++i)
        {
            Singleton<CoroutineManager>.Instance.StartCoroutine(DealayMissileHit(skill, targets[i].UnitTransform, waitTime));
        }
    }

    IEnumerator DealayVerticalHit(ISkill skill, Transform target, float waitTime)//垂降钉头鼠下锚
    {
        // Two waits: the caller's waitTime, then a fixed 0.5 s.
        yield return StaticCoroutine.WaitForSecond(waitTime);
        yield return StaticCoroutine.WaitForSecond(0.5f);
        GameObject phase1 = Summoner.AssetManager.LoadGameObjectPooledSync(skill.BulletConfig.ResourcePathList[2],true);
        // The Unity null check also catches a target destroyed during the wait; the effect is only
        // placed and recycled when the target still exists.
        if (target != null)
        {
            phase1.name = skill.BulletConfig.ResourcePathList[2];
            var script = SkillHitFollowObject.Get(phase1);
            script.SetTarget(target);
            phase1.transform.position = target.position;
            phase1.transform.eulerAngles = Vector3.zero;
            BattleTool.DelayRecycleObj(phase1, phase1.name, 3f, false);
        }
    }

    IEnumerator DealayMissileHit(ISkill skill, Transform target, float waitTime)
    {
        yield return StaticCoroutine.WaitForSecond(waitTime);
        yield return StaticCoroutine.WaitForSecond(0.5f);
        // Checked before loading, so nothing is taken from the pool when the target is gone.
        if (target != null)
        {
            GameObject phase2 = Summoner.AssetManager.LoadGameObjectPooledSync(skill.BulletConfig.ResourcePathList[2],true);
            phase2.name = skill.BulletConfig.ResourcePathList[2];
            var script = SkillHitFollowObject.Get(phase2);
            script.SetTarget(target);
            phase2.transform.position = target.position;
            phase2.transform.eulerAngles = Vector3.zero;
            BattleTool.DelayRecycleObj(phase2, phase2.name, 3f, false);
        }
    }


     /// <summary>
     /// Flies a bomber object toward the aim point through a queued BomberFlyCommand, with a launch
     /// effect at the shooter.
     /// </summary>
     void DoBomberEffect(ISkill skill, float delay, Vector3 targetPos)
    {
        GameObject bomberObj = GenerateBullet(skill);
        bomberObj.transform.SetParent(null);
        bomberObj.transform.LookAt(targetPos);
        // Keeps only the yaw from LookAt and drops it to ground height, so the bomber flies level.
        bomberObj.transform.eulerAngles = new Vector3(0, bomberObj.transform.eulerAngles.y, 0);
        bomberObj.transform.position = new Vector3(bomberObj.transform.position.x, 0, bomberObj.transform.position.z);

        BomberBehaviour bomberBehaviour = bomberObj.GetComponent<BomberBehaviour>();
        bomberBehaviour.Init();

        // Launch effect at the shooter with the bomber's heading, returned to the pool after 2 s
        // by RecycleFx.
        GameObject fx = Summoner.AssetManager.LoadGameObjectPooledSync("aircraft_jp_keep_skill_stay", true);
        fx.transform.position = skill.Controller.Position;
        fx.transform.rotation = bomberObj.transform.rotation;
        fx.transform.localScale = Vector3.one;
        //自动回收自己
        Singleton<CoroutineManager>.Instance.StartCoroutine(RecycleFx(fx, 2f));

        IManagedObj command = ObjectPool.Instance.Get(typeof(BomberFlyCommand));
        BomberFlyCommand bomberFlyCommand = command as BomberFlyCommand;
        // Flies at 1.2 times bullet speed, so speed 10 becomes 12, after the given delay.
        bomberFlyCommand.SetParam(bomberObj.transform, skill.BulletConfig.bulletSpeed * 1.2f, delay, targetPos, 0.5f);
        CommandCenter.Instance.AddCommand(bomberFlyCommand);
    }

    IEnumerator RecycleFx(GameObject fx, float time)
    {
        // Restores the prefab name before DeleteAsset so the object returns under its own resource
        // name.
        yield return StaticCoroutine.WaitForSecond(time);
        fx.name = "aircraft_jp_keep_skill_stay";
        Summoner.AssetManager.DeleteAsset(fx);
    }

    /// <summary>
    /// 导弹飞行位置的更改
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="process">Process.</param>
    void OnProcess(int id, float process)
    {
        // IDs already removed by OnCompleted or Clear are ignored. Position and rotation come from
        // the tracker at this progress value, using world up.
        if (id2missile.ContainsKey(id))
        {
            id2missile[id].transform.position = Summoner.MissileTrackerMgr.GetTrackerPosition(id, process);
            id2missile[id].transform.rotation = Summoner.MissileTrackerMgr.GetTrackerRotation(id, process, Vector3.up);
        }
    }

    /// <summary>
    /// 导弹飞行效果完成，触发爆炸特效
    /// </summary>
    /// <param name="id">Identifier.</param>
    void OnCompleted(int id)
    {
        if (id2missile.ContainsKey(id))
        {
            // The hit effect uses the config stored at launch and the missile's last tracked
            // position.
            BulletConfig bulletConfig = bulletDic[id];
            BattleEffect.SpawnHitEffect(0f, true, id2missile[id].transform.position, bulletConfig);
            // Recycled with no delay; removing both entries makes any later callback for this ID
            // do nothing.
            BattleTool.DelayRecycleObj(id2missile[id], id2missile[id].name, 0, false);
            id2missile[id] = null;
            id2missile.Remove(id);
            bulletDic.Remove(id);
        }
    }
    
    GameObject GenerateFx(ISkill skill)
    {
        // Slot 3 of ResourcePathList is the fire effect; any path containing "null" means the
        // skill has none.
        List<string> resList = skill.BulletConfig.ResourcePathList;
        if (resList[3].Contains("null")) return null;
        GameObject fx = Summoner.AssetManager.LoadGameObjectPooledSync(resList[3],true);
        fx.name = resList[3];
        BattleBulletVoiceInfo info = BattleBulletVoiceInfo.Instance.GetBattleBulletVoiceInfo(fx, skill.BulletConfig,false);
        // The loaded effect is announced on NoHitEffect with its voice info.
        EventCenter.Instance.SendEvent(EnumEventType.NoHitEffect, info);
        return fx;
    }

    GameObject GenerateBullet(ISkill skill)
    {
        // Slot 0 is the bullet or carrier object used by most routines in this class.
        List<string> resList = skill.BulletConfig.ResourcePathList;

        GameObject bullet = Summoner.AssetManager.LoadGameObjectPooledSync(resList[0], true);
        bullet.name = resList[0];

        // Starts on the shooter's origin at unit scale; callers reparent or reposition it
        // afterwards as their pattern needs.
        bullet.transform.SetParent(skill.Controller.UnitTransform);
        bullet.transform.localScale = Vector3.one;
        bullet.transform.localPosition = Vector3.zero;
        CommonFunction.ClearTrail(bullet.transform);

        BattleBulletVoiceInfo info = BattleBulletVoiceInfo.Instance.GetBattleBulletVoiceInfo(bullet, skill.BulletConfig, false);
        // Every bullet announces a FireVoice event carrying its voice info.
        EventCenter.Instance.SendEvent(EnumEventType.FireVoice, info);
        return bullet;
    }

    /// <summary>
    /// Attaches the buff's effect to the buffed unit. Permanent buffs and a resource of "null" get
    /// none.
    /// </summary>
    void AddBuffEffect(GameEvent mEvent)
    {
        BuffInfo buffInfo = mEvent.Param as BuffInfo;
        if (buffInfo.buff.FxResource == "null")
        {
            return;
        }
        if(buffInfo.buff.IsPermanent)
        {
            return;
        }
        GameObject fx = Summoner.AssetManager.LoadGameObjectPooledSync(buffInfo.buff.FxResource,true);
        // Named after its resource path; RemoveBuffEffect finds it by this name among the unit's
        // children.
        fx.name = buffInfo.buff.FxResource;
        fx.transform.SetParent(buffInfo.target.UnitTransform);
        fx.transform.localPosition = Vector3.zero;
        fx.transform.localEulerAngles = Vector3.zero;


        // The effect is stretched to the unit's box collider footprint in x and z; units without
        // one keep unit scale.
        BoxCollider bc= (BoxCollider)buffInfo.target.UnitTransform.GetComponent(typeof(BoxCollider));
        if (bc != null)
        {
            fx.transform.localScale = new Vector3(bc.size.x, 1, bc.size.z);
        }
        else
        {
            fx.transform.localScale = Vector3.one;
        }

        // Only these two buff effects trigger the buff voice.
        if (fx.name == "fx_buff_atk_01" || fx.name == "fx_buff_defense_01")
        {
            EffectPortVoiceInfo effectVoice = EffectPortVoiceInfo.Instance.GetEffectPortVoiceInfo(EnumUIVoice.PVEBuffVoice, fx.transform);
            EventCenter.Instance.SendEvent(EnumEventType.EffectPortVoice, effectVoice);
        }
    }

    void RemoveBuffEffect(GameEvent mEvent)
    {
        BuffInfo buffInfo = mEvent.Param as BuffInfo;
        IUnitController target = buffInfo.target;
        // Transform.Find with a plain name looks only at direct children and returns the first
        // match. Two identical buffs need two remove events, and a buff that got no effect does
        // nothing here.
        Transform fx = target.UnitTransform.Find(buffInfo.buff.FxResource);
        if (fx != null)
        {
            fx.gameObject.name = buffInfo.buff.FxResource;
            Summoner.AssetManager.DeleteAsset(fx.gameObject);
        }
    }

    void SpawnFireEffect(ISkill skill)
    {
        GameObject fireFx = GenerateFx(skill);
        if (fireFx != null)
        {
            bool rotationByHitPos = false;

            // Laser-single and lock skills ask the fire command to orient by the hit position.
            if (skill.AnimationType == EnumSkillAnimType.LaserSingle)
            {
                rotationByHitPos = true;
            }
            else if (skill.AnimationType == EnumSkillAnimType.LockSkill)
            {
                rotationByHitPos = true;
            }
            // Created with new rather than from ObjectPool, unlike the other commands in this
            // class.
            SpwanSkillFireEffectCommand command = new SpwanSkillFireEffectCommand();
            command.SetParam(fireFx, skill, 0, 2f, rotationByHitPos);
            CommandCenter.Instance.AddCommand(command);
        }
    }

    /// <summary>
    /// Only the two missile dictionaries and the five listeners are reset; coroutines and commands
    /// already started keep running. Later tracker callbacks find no entry and do nothing.
    /// </summary>
    public void Clear()
    {
        if (id2missile != null)
        {
            id2missile.Clear();
        }
        if (bulletDic != null)
        {
            bulletDic.Clear();
        }
        EventCenter.Instance.UnRegisterListener(EnumEventType.MissileAttack, OnMissileAttack);
        EventCenter.Instance.UnRegisterListener(EnumEventType.SkillUse, OnSkillUse);
        EventCenter.Instance.UnRegisterListener(EnumEventType.SkillDone, OnSkillDone);
        EventCenter.Instance.UnRegisterListener(EnumEventType.BuffAdd, AddBuffEffect);
        EventCenter.Instance.UnRegisterListener(EnumEventType.BuffRemove, RemoveBuffEffect);
    }
}
