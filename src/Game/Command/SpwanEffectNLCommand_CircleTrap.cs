/*
 * Extends the NL effect command with a circle trap collider. After the base spawns the effect, the
 * first Excute adds one HitBullet_CircleTrap placed at the skill direction's x and z, with scale.x
 * as its size. Recycle removes and pools that collider after the base cleanup.
 */
using Game.Battle;
using Game.Pool;
using UnityEngine;

namespace Game.Command
{
    public class SpwanEffectNLCommand_CircleTrap : SpwanEffectNLCommand
    {
        HitBullet_CircleTrap commond;
        public SpwanEffectNLCommand_CircleTrap()
        {
        }

        public override void Excute()
        {
            base.Excute();
            if (commond==null)
            {
                commond = (HitBullet_CircleTrap)ObjectPool.Instance.Get(typeof(HitBullet_CircleTrap));
                commond.SetParam(skill, new Vector2(skill.SkillDir.x, skill.SkillDir.z), scale.x);
                BattleTool.Controller.AddBullet(commond);
            }
            
        }


        public override void Reset()
        {
            base.Reset();
        }

        public override  void Recycle()
        {
            base.Recycle();
            if (commond != null)
            {
                BattleTool.Controller.RemoveBullet(commond);
                ObjectPool.Instance.Store(commond);
                commond = null;
            }
        }
    }
}
