/*
 * Holds the battle's shared helper state and its formulas. InitConst reads tuning constants from
 * DataCenter once. The hit, damage and intercept routines then read those statics together with
 * the static Controller, so both must be set up before any combat math runs. Bullet and recycle
 * helpers take pooled commands or bullets from ObjectPool, configure them and hand them to
 * CommandCenter or the Controller. Spawned field objects (AddionObject) live in a static list, and
 * their delayed spawns, removals and cooldowns run on Summoner.TimeWatcher timers. Every pending
 * timer name is kept so ClearTimeEvents can cancel them, and RemoveAllAddionObjs frees the objects
 * and their pools.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Command;
using Game.Pool;
using UnityEngine;
using UnityEngine.AI;
using Game.Config;

namespace Game.Battle
{
    /// <summary>
    /// Every member other than the empty constructor is static, so constants, the field-object list
    /// and the timer names are shared by the whole battle and persist until cleared explicitly.
    /// </summary>
    public class BattleTool
    {
        /// <summary>
        /// These tuning values are filled by InitConst and stay at the float default of 0 until it
        /// runs.
        /// </summary>
        private static float ConstGun;
        private static float ConstAP;
        private static float ConstHurt1;
        private static float ConstHurt2;
        private static float ConstMinHurt;
        private static float ConstMine;
        private static float ConstMineAP;
        private static float ConstAirGun;
        private static float ConstAR1;
        private static float ConstAR2;
        private static float ConstAR3;
        private static float ConstAR4;
        private static float ConstMaxHIT;
        private static float ConstMixHIT;
        private static float ConstARX;
        private static float ConstMixReload;
        private static float ConstReload;
        /// <summary>
        /// Set only by InitConst and never reset, so config values are read a single time per
        /// process.
        /// </summary>
        private static bool isInited;

        /// <summary>
        /// These start at 1 so the aerial-warfare multiplier is neutral even before InitConst runs.
        /// </summary>
        private static float ConstAerialWarfare1 = 1;
        private static float ConstAerialWarfare2 = 1;
        private static float ConstAerialWarfare3 = 1;

        public static byte BattleResult_Win = 0;
        public static byte BattleResult_Fail = 1;
        public static byte BattleResult_DebugWin = 2;

        public BattleTool()
        {
        }

        public static void InitConst()
        {
            if (isInited) return;
            ConstGun = DataCenter.Instance.GetConfigData<ConstConfig>("ConstGun").value;
            ConstAP = DataCenter.Instance.GetConfigData<ConstConfig>("ConstAP").value;
            ConstHurt1 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstHurt1").value;
            ConstHurt2 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstHurt2").value;
            ConstMinHurt = DataCenter.Instance.GetConfigData<ConstConfig>("ConstMinHurt").value;
            ConstMine = DataCenter.Instance.GetConfigData<ConstConfig>("ConstMine").value;
            ConstMineAP = DataCenter.Instance.GetConfigData<ConstConfig>("ConstMineAP").value;
            ConstAirGun = DataCenter.Instance.GetConfigData<ConstConfig>("ConstAirGun").value;
            ConstAR1 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstAR1").value;
            ConstAR2 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstAR2").value;
            ConstAR3 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstAR3").value;
            ConstAR4 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstAR4").value;
            ConstMaxHIT = DataCenter.Instance.GetConfigData<ConstConfig>("ConstMaxHIT").value;
            ConstMixHIT = DataCenter.Instance.GetConfigData<ConstConfig>("ConstMixHIT").value;
            ConstARX = DataCenter.Instance.GetConfigData<ConstConfig>("ConstARX").value;
            ConstAerialWarfare1 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstAerialWarfare1").value;
            ConstAerialWarfare2 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstAerialWarfare2").value;
            ConstAerialWarfare3 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstAerialWarfare3").value;
            // A configured 0 would wipe out all damage during aerial warfare, so 0 is treated as
            // unset and replaced with the neutral multiplier 1.
            if (ConstAerialWarfare1 == 0)
            {
                ConstAerialWarfare1 = 1f;
            }
            if (ConstAerialWarfare2 == 0)
            {
                ConstAerialWarfare2 = 1f;
            }
            if (ConstAerialWarfare3 == 0)
            {
                ConstAerialWarfare3 = 1f;
            }
            isInited = true;
        }

        /// <summary>
        /// Both damage calculators call IsAirWaring on it, and the bullet helpers pass it on or
        /// register bullets with it, so it must be assigned before those calls.
        /// </summary>
        public static BattleController Controller {get; set;}

        public static BattleFormation[] Formation = new BattleFormation[2];

        /// <summary>
        /// Predicts where a bullet fired from shootPos meets a target moving along its forward
        /// axis. If the target moves x units, the bullet must cover k·x, where k =
        /// bulletSpeed/targetSpeed. The law of cosines on the triangle shooter, target and meeting
        /// point gives (1−k²)x² − 2d·cosθ·x + d² = 0, with d the shooter distance and θ the angle
        /// between toShooter and the heading. The method returns Vector3.zero for a null target or
        /// when there is no real root, and the target's current position when targetSpeed is 0.
        /// </summary>
        public static Vector3 GetHitPosition(Vector3 shootPos, Transform target, float bulletSpeed, float targetSpeed)
        {
            Vector3 hitPos = Vector3.zero;
            if (target == null)
            {
                return hitPos;
            }

            //当目标移动速度为0时
            if (targetSpeed == 0)
            {
                hitPos = target.position;
                return hitPos;
            }

            //炮台枪口位置到目标船中心的向量
            Vector3 toShooter = shootPos - (target != null ? target.position : Vector3.zero);
            //目标的速度向量
            Vector3 targetDir = target != null ? target.forward : Vector3.forward;

            //节点1:求出两条向量的角度值
            float abs = Vector3.Angle(toShooter, targetDir);
            //求出向量1的模长
            float mo1 = toShooter.magnitude;
            //子弹速度和目标移动速度的比值
            float a = 1 - Mathf.Pow(bulletSpeed / targetSpeed, 2);
            //部分三角函数值
            float aa = 2 * mo1 * Mathf.Cos(abs * Mathf.Deg2Rad);
            //第三边的平方
            float c = mo1 * mo1;
            //求根判别式
            float delta = aa * aa - 4 * a * c;
            // Example: d=10, target heading straight at the shooter (θ=0), k=2. Then a=−3, aa=20,
            // c=100 and delta=1600, giving roots −10 and 3.33. The target moves 3.33 and the
            // bullet flies 6.67, which together close the 10-unit gap.
            if (delta >= 0)
            {
                //解一元二次方程组（一元二次方程公式），得到子弹的路程
                float x1 = (aa + Mathf.Sqrt(aa * aa - 4 * a * c)) / (2 * a);
                float x2 = (aa - Mathf.Sqrt(aa * aa - 4 * a * c)) / (2 * a);
                // The larger root is kept; a negative root would put the meeting point behind the
                // target.
                if (x1 < x2)
                {
                    x1 = x2;
                }

                // target.forward is a unit vector, so x1 is the distance travelled along the
                // heading.
                hitPos = (target != null ? target.position : Vector3.zero) + targetDir * x1;
            }

            return hitPos;
        }

        /// <summary>
        /// 是否命中
        /// </summary>
        /// <param name="target"></param>
        /// <param name="weapon"></param>
        /// <returns></returns>
        public static bool IsHit(IUnitController target, IWeaponController weapon)
        {
            //高价值弹头
            float hitAddOn = weapon.Controller.GetPropertyAddOn(EnumBuffType.HitReplace);
            // Each roll is a fresh Random.Range draw. HitReplace is a chance of a guaranteed hit;
            // a failed roll falls through to the dodge checks instead of counting as a miss.
            if (hitAddOn > 0)
            {
                float rate1 = Random.Range(0f, 1f);
                if (rate1 < hitAddOn)
                {
                    return true;
                }
            }
            //使人难以捉摸的恐惧
            float dodgeAddOn = target.GetPropertyAddOn(EnumBuffType.DodgeReplace);
            // A positive DodgeReplace replaces the stat formula entirely: the hit chance becomes 1
            // − dodgeAddOn, so 0.3 gives a 70% hit.
            if (dodgeAddOn > 0)
            {
                float rate = Random.Range(0f, 1f);
                if (rate < 1 - dodgeAddOn)
                {
                    return true;
                }
                return false;
            }

            return IsHit(target.Dodge, weapon.Hit);
        }

        /// <summary>
        /// 是否命中
        /// </summary>
        /// <param name="dodge"></param>
        /// <param name="hit"></param>
        /// <returns></returns>
        public static bool IsHit(float dodge, float hit)
        {
            // The hit chance is hit·AR1 / (dodge·AR2 + hit·AR3 + AR4), clamped between ConstMixHIT
            // and ConstMaxHIT, then scaled by ConstARX. With AR1=AR2=AR3=1, AR4=0, hit 60 and
            // dodge 40, the ratio is 0.6. Bounds of 0.1 and 0.95 leave it at 0.6, and ARX 1 gives
            // a 60% hit. Because ARX is applied after clamping, the final chance can fall outside
            // those bounds.
            float dickt = Mathf.Max(Mathf.Min(hit * ConstAR1 / (dodge * ConstAR2 + hit * ConstAR3 + ConstAR4), ConstMaxHIT),
                        ConstMixHIT) * ConstARX;
            float radm3 = Random.Range(0f, 1f);
            if (radm3 < dickt)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否免疫
        /// </summary>
        /// <param name="victim"></param>
        /// <returns></returns>
        public static bool IsImmune(IUnitController victim)
        {
            // Any positive ImmuneDebuffAndClear add-on counts as immunity.
            return victim.GetPropertyAddOn(EnumBuffType.ImmuneDebuffAndClear) > 0;
        }

        public static bool IsImmune(IUnitController victim, ISkill skill)
        {
            // Only FixedDamage and PercentDamage skill effects can be blocked through this
            // overload; every other effect returns false.
            return (skill.SkillEffect == EnumSkillEffect.FixedDamage || skill.SkillEffect == EnumSkillEffect.PercentDamage) && IsImmune(victim);
        }

        /// <summary>
        /// Applies buff modifiers to a base damage. The percentage parts from GetPropertyAddOnLater
        /// are summed and applied once, then the flat add-ons are added. Example: 100 with attacker
        /// 0.2 and victim 0.1 gives 130, and flat 5 and 3 then give 138. A null attacker returns
        /// the damage unmodified, which skips the victim's modifiers too.
        /// </summary>
        public static int CauseOrGetDamage(IUnitController attacker, IUnitController victim,int damage)
        {
            if (attacker == null)
            {
                return damage;
            }

            // The percentage term is truncated to int before it is added, so 0.15 on 10 damage
            // adds 1, not 1.5.
            damage += (int)(damage * (attacker.GetPropertyAddOnLater(EnumBuffType.CauseDamage) + victim.GetPropertyAddOnLater(EnumBuffType.GetDamage)));
            damage += (int)attacker.GetPropertyAddOn(EnumBuffType.CauseDamage);
            damage += (int)victim.GetPropertyAddOn(EnumBuffType.GetDamage);
            return damage;
        }

        /// <summary>
        /// Computes weapon damage per family. Power is split across the attacker's weapons of that
        /// family and reduced by the factor 1 − armor/(piercing+armor). It is then scaled by (1 +
        /// count stat), a random roll between ConstHurt1 and ConstHurt2, and the aerial-warfare
        /// factor. Finally it is floored at ConstMinHurt before truncation to int. Weapon types
        /// outside the listed cases return 0.
        /// </summary>
        public static int CalculateDamage(IUnitController attacker, IUnitController victim, IWeaponController weapon)
        {
            int damage = 0;
            EnumWeaponType weaponType = weapon.WeaponType;
            switch (weaponType)
            {
                //主炮攻击
                case EnumWeaponType.Gun:
                case EnumWeaponType.Bomber:
                case EnumWeaponType.Laser:
                case EnumWeaponType.LineGun:
                    float a = Controller.IsAirWaring() ? ConstAerialWarfare1 : 1;
                    // Example: GunPower 100, ConstGun 1 and two gun-family weapons give 50. Armor
                    // 50 against piercing 50 halves that to 25, and ConstAP 1 with GunNum 1
                    // doubles it to 50. A roll of 1 outside aerial warfare leaves 50.
                    damage = (int)Mathf.Max(attacker.GunPower * ConstGun /
                                        (attacker.GetWeaponNum(EnumWeaponType.LineGun) + attacker.GetWeaponNum(EnumWeaponType.Gun) + attacker.GetWeaponNum(EnumWeaponType.Bomber) + attacker.GetWeaponNum(EnumWeaponType.Laser)) *
                                        (1 - victim.Armor / (attacker.ArmorPiercing + victim.Armor)) * ConstAP *
                                        (1 + attacker.GunNum) * Random.Range(ConstHurt1, ConstHurt2) *a, ConstMinHurt);
                    break;
                //鱼雷攻击
                case EnumWeaponType.Torpedo:
                case EnumWeaponType.TorpedoPlane:
                    float b = Controller.IsAirWaring() ? ConstAerialWarfare2 : 1;
                    damage = (int)Mathf.Max(attacker.TorpedoPower * ConstMine / (attacker.GetWeaponNum(EnumWeaponType.Torpedo)+ attacker.GetWeaponNum(EnumWeaponType.TorpedoPlane)) *
                                        (1 - victim.TorpedoArmor / (attacker.TorpedoArmorPiercing + victim.TorpedoArmor)) *
                                        ConstMineAP * (1 + attacker.TorpedoNum) * Random.Range(ConstHurt1, ConstHurt2) * b, ConstMinHurt);
                    break;
                //防空攻击
                case EnumWeaponType.AA:
                case EnumWeaponType.Fighter:
                    float c = Controller.IsAirWaring() ? ConstAerialWarfare3 : 1;
                    // Anti-air damage has no armor factor; only the weapon split, AANum, the roll
                    // and the aerial factor apply.
                    damage = (int)Mathf.Max(attacker.AntiAirPower * ConstAirGun /
                        (attacker.GetWeaponNum(EnumWeaponType.AA) + attacker.GetWeaponNum(EnumWeaponType.Fighter)) * (1 + attacker.AANum) * Random.Range(ConstHurt1,ConstHurt2) * c, ConstMinHurt);
                    break;
            }

            return damage;
        }

        /// <summary>
        /// 计算固定技能伤害
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="victim"></param>
        /// <param name="skill"></param>
        /// <returns></returns>
        public static int CalculateFixDamage(IUnitController attacker, IUnitController victim, ISkill skill)
        {
            // The skill value is scaled by the same random roll as weapon damage and floored at
            // ConstMinHurt; no unit stat or armor enters.
            int damage = (int)Mathf.Max(skill.Value * Random.Range(ConstHurt1, ConstHurt2),ConstMinHurt);
            return damage;
        }

        /// <summary>
        /// The stat-based cases multiply power by skill.Value instead of dividing by weapon count,
        /// and keep the armor, roll, floor and aerial-factor pattern. The HP and level cases are
        /// plain products with no roll and no ConstMinHurt floor, so they can yield 0. Unlisted
        /// damage types also return 0.
        /// </summary>
        public static int CalculateDamage(IUnitController attacker, IUnitController victim, ISkill skill)
        {
            int damage = 0;
            EnumSkillDamageType skillDmgType = skill.DamageType;
            switch (skillDmgType)
            {
                //火力打击
                case EnumSkillDamageType.Gun:
                    float a = Controller.IsAirWaring() ? ConstAerialWarfare1 : 1;
                    damage = (int)Mathf.Max(attacker.GunPower * skill.Value * ConstGun *
                                        (1 - victim.Armor / (attacker.ArmorPiercing + victim.Armor)) * ConstAP *
                                        Random.Range(ConstHurt1, ConstHurt2) * a, ConstMinHurt);
                    break;
                //雷击
                case EnumSkillDamageType.Torpedo:
                    float b = Controller.IsAirWaring() ? ConstAerialWarfare2 : 1;
                    damage = (int)Mathf.Max(attacker.TorpedoPower * skill.Value * ConstMine *
                                        (1 - victim.TorpedoArmor / (attacker.TorpedoArmorPiercing + victim.TorpedoArmor)) *
                                        ConstAP * Random.Range(ConstHurt1, ConstHurt2) * b, ConstMinHurt);
                    break;
               //对空
                case EnumSkillDamageType.AA:
                    float c = Controller.IsAirWaring() ? ConstAerialWarfare3 : 1;
                    // As with weapons, anti-air skill damage ignores armor.
                    damage = (int)Mathf.Max(attacker.AntiAirPower * skill.Value * ConstAirGun * ConstAP *
                                        Random.Range(ConstHurt1, ConstHurt2) * c, ConstMinHurt);
                    break;
                //技能属性为基础的固定伤害
                //自身/目标的属性 == 攻击力；最终伤害固定
                //技能实际伤害 = 技能值 * 自己的HP最大值
                case EnumSkillDamageType.SelfMaxHp:
                    damage = (int)(attacker.MaxHp * skill.Value);
                    break;
                //技能属性为基础的固定伤害
                //自身/目标的属性 == 攻击力；最终伤害固定
                //技能实际伤害 = 技能值 * 自己当前HP
                case EnumSkillDamageType.SelfCurrHp:
                    damage = (int)(attacker.CurrentHp * skill.Value);
                    break;
                //技能属性为基础的固定伤害
                //自身/目标的属性 == 攻击力；最终伤害固定
                //技能实际伤害 = 技能值 * 目标的HP最大值
                case EnumSkillDamageType.TargetMaxHp:
                    damage = (int)(victim.MaxHp * skill.Value);
                    break;
                //技能属性为基础的固定伤害
                //自身/目标的属性 == 攻击力；最终伤害固定
                //技能实际伤害 = 技能值 * 目标当前HP
                case EnumSkillDamageType.TargetCurrHp:
                    damage = (int)(victim.CurrentHp * skill.Value);
                    break;
                //技能属性为基础的固定伤害
                //自身/目标的属性 == 攻击力；最终伤害固定
                //技能实际伤害 = 技能值 * (自己的HP最大值-自己的HP当前值)
                case EnumSkillDamageType.SelfLostHp:
                    // Clamped at 0 so a CurrentHp above MaxHp cannot make damage negative.
                    // Example: MaxHp 1000, CurrentHp 400 and value 0.1 give 60.
                    damage = (int)(Mathf.Max(0, attacker.MaxHp - attacker.CurrentHp) * skill.Value);
                    break;
                //技能属性为基础的固定伤害
                //自身/目标的属性 == 攻击力；最终伤害固定
                //技能实际伤害 = 技能值 * （目标的HP最大值-目标的HP当前值）
                case EnumSkillDamageType.TargetLostHp:
                    damage = (int)(Mathf.Max(0, victim.MaxHp - victim.CurrentHp) * skill.Value);
                    break;
                //技能属性为基础的固定伤害
                //自身/目标的属性 == 攻击力；最终伤害固定
                case EnumSkillDamageType.SelfLevel:
                    // Only a ShipController attacker supplies a level; any other attacker leaves
                    // damage at 0.
                    if (attacker is ShipController)
                    {
                        damage = (int)((attacker as ShipController).GetLevel() * skill.Value);
                    }

                    break;
            }

            return damage;
        }

        /// <summary>
        /// 子弹飞行
        /// </summary>
        public static void BulletFly(bool isCurve, Transform bullet, float flyTime, BulletConfig bulletConfig, bool isHit = false, bool isLock = false, Transform target = null, float delay = 0f)
        {
            // Each call draws a command from ObjectPool instead of allocating one, configures it
            // with the current Controller, and queues it on CommandCenter to run.
            IManagedObj r = ObjectPool.Instance.Get(typeof(BulletFlyCommand));
            BulletFlyCommand c = r as BulletFlyCommand;
            c.SetParam(isCurve, Controller, bullet, flyTime, bulletConfig,isHit,isLock,target, delay);
            CommandCenter.Instance.AddCommand(c);
        }

        public static void BulletFlyInter(ISkill skill, float delay = 0f, float duration = 3f, bool isHasBoxClider = true)
        {
            // Same pooled-command pattern for skill-driven bullets; duration defaults to 3.
            IManagedObj r = ObjectPool.Instance.Get(typeof(BulletFlyInterCommand));
            BulletFlyInterCommand c = r as BulletFlyInterCommand;
            c.SetParam(skill, delay, duration, isHasBoxClider);
            CommandCenter.Instance.AddCommand(c);
        }

        public static void DelayRecycleObj(GameObject obj, string path, float delay = 0f, bool isIgnoreStop = false)
        {
            IManagedObj r = ObjectPool.Instance.Get(typeof(RecycleCommand));
            RecycleCommand c = r as RecycleCommand;
            // Queues a pooled RecycleCommand that handles obj and its asset path after delay.
            c.SetParam(obj, path, delay);
            CommandCenter.Instance.AddCommand(c);
        }

        public static void GenerateDetectorBullet(IWeaponController weapon,Transform model)
        {
            // Detector bullets are pooled objects registered on Controller, which must already be
            // set.
            IManagedObj r = ObjectPool.Instance.Get(typeof(Bullet));
            Bullet bullet = (Bullet)r;
            bullet.SetParam(weapon,model);
            Controller.AddBullet(bullet);
        }

        /// <summary>
        /// 生成探测技能命中范围子弹对象
        /// </summary>
        /// <param name="skill"></param>
        /// <param name="model"></param>
        /// <param name="recycleDelay"></param>
        public static void GenerateDetectorSkillBullet(ISkill skill, Transform model, float recycleDelay)
        {
            // Same pattern as the weapon detector; recycleDelay is passed through to the bullet.
            IManagedObj r = ObjectPool.Instance.Get(typeof(SkillBullet));
            SkillBullet bullet = (SkillBullet)r;
            bullet.SetParam(skill, model,recycleDelay);
            Controller.AddBullet(bullet);
        }

        /// <summary>
        /// 得到当前坐标点上的NavMehs坐标
        /// </summary>
        /// <param name="pos">当前坐标</param>
        /// <returns>NavMehs上的坐标</returns>
        public static Vector3 GetPointOnNavMesh(Vector3 pos)
        {
            Vector3 res = Vector3.zero;
            //需要求取的 y 坐标小于网格的最低坐标时
            pos = new Vector3(pos.x, 0.1f, pos.z);
            //解决 Warning: An input vector contained some nan elements. Preventing position snapping. 警告的BUG
            if (float.IsNaN(pos.x) || float.IsNaN(pos.y) || float.IsNaN(pos.z))
            {
                // NaN input returns Vector3.zero, the same value a failed search returns.
                return res;
            }
            NavMeshHit hit;
            int i = 0;
            //SamplePosition()：找出同源表面上距离特定源位置最近的点
            while (true)
            {
                // The search radius grows by 1 on each pass, from 0 through 5, so SamplePosition
                // runs at most six times; area mask −1 accepts every area. On failure the method
                // logs and returns Vector3.zero.
                if (NavMesh.SamplePosition(pos, out hit, 1.0f * i, -1))
                {
                    res = hit.position;
                    break;
                }
                i++;
                if (i > 5)
                {
                    UDebug.Log("找不到可用路径点:" + pos);
                    break;
                }
            }

            return res;
        }

        public static List<AddionObject> AddionObjList
        {
            get { return _addionObjList; }
        }

        /// <summary>
        /// Holds live field objects created by AddAddionObj and dropped by the Remove methods.
        /// </summary>
        private static List<AddionObject> _addionObjList = new List<AddionObject>();

        /// <summary>
        /// Holds each distinct model path that has been loaded, so RemoveAllAddionObjs can clear
        /// and unload those pools.
        /// </summary>
        private static List<string> _poolNameList = new List<string>();

        /// <summary>
        /// Holds the names of TimeWatcher timers still pending. Each callback removes its own name,
        /// so ClearTimeEvents cancels only outstanding ones.
        /// </summary>
        private static List<string> _timeEventList = new List<string>();

        /// <summary>
        /// 添加附加对象
        /// </summary>
        public static void AddAddionObj(int id,Vector3 pos)
        {
            // Builds an entry from ObjectAttributeConfig id. It loads the model from the pool at
            // pos and copies the config lists onto a fresh AddionObject with HitCount 0. If
            // loading yields null, the entry is still recorded with a null AddObj.
            ObjectAttributeConfig data =
                DataCenter.Instance.GetConfigData<ObjectAttributeConfig>(id);
            GameObject bulletModel = Summoner.AssetManager.LoadGameObjectPooledSync(data.model, true);
            if (bulletModel != null)
            {
                bulletModel.transform.position = pos;
            }

            // The Contains check keeps each model path once, however many objects share it.
            if (!_poolNameList.Contains(data.model))
            {
                _poolNameList.Add(data.model);
            }

            AddionObject addionObj = new AddionObject();
            addionObj.AddObj = bulletModel;
            addionObj.Model = data.model;
            addionObj.ID = id;
            addionObj.SizeList = data.SizeList;
            addionObj.CooldownList = data.CooldownList;
            addionObj.Bout = data.bout;
            // Any nonzero collision value enables collision.
            addionObj.IsCollision = data.collision == 0 ? false: true;
            addionObj.SkillIdList = data.SkillIdList;
            addionObj.Pos = pos;
            addionObj.HitCount = 0;
            addionObj.DropEffectList = data.DropEffectList;
            addionObj.EffectTimeList = data.EffectTimeList;
            _addionObjList.Add(addionObj);
        }

        public static void AddAddionObjDelay(int id, Vector3 pos, float delay)
        {
            // A GUID gives each timer a unique name to track and cancel. The delay is in seconds
            // and is converted to milliseconds with truncation: 1.5 becomes 1500, and 0.0005
            // becomes 0.
            string eventName = System.Guid.NewGuid().ToString();
            _timeEventList.Add(eventName);
            Summoner.TimeWatcher.AddWatcher(eventName, (int)(delay * 1000), false,
            () =>
            {
                if (_timeEventList.Contains(eventName))
                {
                    _timeEventList.Remove(eventName);
                }

                AddAddionObj(id, pos);
            });
        }

        /// <summary>
        /// 附加对象触发
        /// </summary>
        public static void HitEvent(AddionObject prop)
        {
            // Marks the object as cooling down and counts the trigger. Once HitCount reaches
            // CooldownList.Count, or when Bout is 1, no timer is set and the object stays on
            // cooldown. Otherwise a timer of CooldownList[HitCount] seconds clears the cooldown if
            // Bout still exceeds HitCount. Example: CooldownList [0,2,3] with Bout 3. The first
            // trigger waits 2 s then rearms, the second waits 3 s then rearms, and the third
            // reaches 3 and stays on cooldown.
            prop.IsCooldown = true;
            if (prop.HitCount < prop.CooldownList.Count)
            {
                prop.HitCount++;
                // Returning here before the list is indexed keeps CooldownList[HitCount] in range.
                if (prop.HitCount >= prop.CooldownList.Count)
                {
                    return;
                }

                if (prop.Bout != 1)
                {
                    string eventName = System.Guid.NewGuid().ToString();
                    _timeEventList.Add(eventName);
                    //技能控制
                    Summoner.TimeWatcher.AddWatcher(eventName, prop.CooldownList[prop.HitCount] * 1000, false,
                    () =>
                    {
                        if (_timeEventList.Contains(eventName))
                        {
                            _timeEventList.Remove(eventName);
                        }

                        // This condition is evaluated when the timer fires, not when it is
                        // scheduled.
                        if (prop.Bout - prop.HitCount > 0)
                        {
                            prop.IsCooldown = false;
                        }
                    });
                }
            }
        }

        public static void ClearTimeEvents()
        {
            // Cancels every pending delayed spawn, delayed removal and cooldown reset, then
            // forgets their names.
            for (int i = 0; i < _timeEventList.Count; i++)
            {
                Summoner.TimeWatcher.RemoveWatcher(_timeEventList[i]);
            }
            _timeEventList.Clear();
        }

        /// <summary>
        /// Uses the same GUID timer pattern and millisecond truncation as AddAddionObjDelay.
        /// </summary>
        public static void RemoveAddionObjDelay(AddionObject obj, float delay)
        {
            string eventName = System.Guid.NewGuid().ToString();
            _timeEventList.Add(eventName);
            Summoner.TimeWatcher.AddWatcher(eventName, (int)(delay * 1000), false,
            () =>
            {
                if (_timeEventList.Contains(eventName))
                {
                    _timeEventList.Remove(eventName);
                }
                RemoveAddionObj(obj);
            });
        }

        public static void RemoveAddionObj(AddionObject obj)
        {
            // Objects not in the list are ignored, so a later removal of an object already dropped
            // by RemoveAllAddionObjs does nothing.
            if (_addionObjList.Contains(obj))
            {
                _addionObjList.Remove(obj);
                if (obj.AddObj != null)
                {
                    // The object is detached from its parent before it is deleted.
                    obj.AddObj.transform.SetParent(null);
                    Summoner.AssetManager.DeleteAsset(obj.AddObj);
                }
            }
        }

        public static void RemoveAllAddionObjs()
        {
            if (_addionObjList == null)
            {
                return;
            }

            // Deletes every object first, then empties the list, then clears and unloads the pool
            // of each recorded model path.
            for (int i = 0; i < _addionObjList.Count; i++)
            {
                if (_addionObjList[i].AddObj != null)
                {
                    Summoner.AssetManager.DeleteAsset(_addionObjList[i].AddObj);
                }
            }

            _addionObjList.Clear();
            for (int i = 0; i < _poolNameList.Count; i++)
            {
                Summoner.AssetManager.ClearObjectPool(_poolNameList[i]);
                Summoner.AssetManager.Unload(_poolNameList[i], false);
            }

            _poolNameList.Clear();
        }

        /// <summary>
        /// 0 doubles as "not loaded", so a configured value of 0 is read from config again on every
        /// access.
        /// </summary>
        private static float formationDistance = 0;
        public static float FormationDistance
        {
            get
            {
                if (formationDistance == 0)
                {
                    formationDistance = DataCenter.Instance.GetConfigData<ConstConfig>("FormationDistance").value;
                }
                return formationDistance;
            }
        }

        /// <summary>
        /// Cached the same way as FormationDistance, with 0 meaning not loaded.
        /// </summary>
        private static float enemyFormationDistance = 0;
        public static float EnemyFormationDistance
        {
            get
            {
                if (enemyFormationDistance == 0)
                {
                    enemyFormationDistance = DataCenter.Instance.GetConfigData<ConstConfig>("EnemyFormationDistance").value;
                }
                return enemyFormationDistance;
            }
        }

        /// <summary>
        /// Built on first use and never rebuilt; a missing config leaves it empty for the rest of
        /// the run.
        /// </summary>
        private static Dictionary<EnumShipAttrType, float> attrOilPenalty = null;
        //获取属性减少比例
        public static float GetOilAttrPenalty(EnumShipAttrType attrType)
        {
            if(attrOilPenalty == null)
            {
                attrOilPenalty = new Dictionary<EnumShipAttrType, float>();
                MiscellaneousConfig config = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(63);//油量不足
                if(config != null && config.itemList != null)
                {
                    foreach(Item item in config.itemList)
                    {
                        // itemcnt is a percentage, so 80 becomes 0.8. A repeated itemid makes
                        // Dictionary.Add throw.
                        attrOilPenalty.Add((EnumShipAttrType)item.itemid, item.itemcnt / 100f);
                    }
                }
            }

            // Attributes absent from the table return 1, which means no reduction.
            float value = 1;
            if (attrOilPenalty.ContainsKey(attrType))
            {
                value = attrOilPenalty[attrType];
            }

            return value;
        }

        private static Dictionary<EnumShipAttrType, float> attrSupplyPenalty = null;
        //获取属性减少比例
        public static float GetSupplyAttrPenalty(EnumShipAttrType attrType)
        {
            // Uses the same lazy build as the oil table, from a different MiscellaneousConfig
            // entry.
            if (attrSupplyPenalty == null)
            {
                attrSupplyPenalty = new Dictionary<EnumShipAttrType, float>();
                MiscellaneousConfig config = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(64);//弹药不足
                if (config != null && config.itemList != null)
                {
                    foreach(Item item in config.itemList)
                    {
                        attrSupplyPenalty.Add((EnumShipAttrType)item.itemid, item.itemcnt / 100f);
                    }
                }
            }

            float value = 1;
            if (attrSupplyPenalty.ContainsKey(attrType))
            {
                value = attrSupplyPenalty[attrType];
            }

            return value;
        }
    }

    /// <summary>
    /// Mutable record of one spawned field object: AddAddionObj fills it from config, HitEvent
    /// updates HitCount and IsCooldown, and RemoveAddionObj deletes AddObj.
    /// </summary>
    public class AddionObject
    {
        public AddionObject()
        {
        }

        public int ID { get; set; }                     //对象ID
        public GameObject AddObj { get; set; }          //生成对象
        public int Bout { get; set; }                   //回合数
        /// <summary>
        /// Values are in seconds; HitEvent multiplies them by 1000 for the timer.
        /// </summary>
        public List<int> CooldownList { get; set; }     //附加对象冷却时间
        public List<int> SizeList { get; set; }         //附加对象大小
        public string Model { get; set; }               //模型文件路径
        public bool IsCollision { get; set; }           //是否碰撞
        public List<int> SkillIdList { get; set; }      //技能ID
        public Vector3 Pos { get; set; }                //对象生成位置
        public int HitCount { get; set; }               //已生成次数
        public bool IsCooldown { get; set; }            //冷却状态
        public List<string> DropEffectList { get; set; } //掉落效果
        public List<float> EffectTimeList { get; set; }  //掉落延时
    }
}
