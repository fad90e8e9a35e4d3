/*
 * Plays a ship's retreat. On the first Excute after the delay, it swaps the ship mesh's material
 * for the BornShipEffect material, attaches a retreat effect, and takes the ship out of the battle
 * controller. Later frames animate the material's _growValue over the first 3.5 s. Exit deletes
 * the effect, restores the original material and deletes the ship object. Reset must run before
 * reuse so the setup happens again.
 */
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.Pool;
using UnityEngine;

namespace Game.Command
{
    public class RetreatCommand : CommandBase, IManagedObj
    {
        private ShipController ship;
        private BulletConfig bulletConfig;
        private Material buildingMaterial;
        private SkinnedMeshRenderer mRenderer;
        private float bornTime = 0;
        private GameObject fx;
        private Material originalMaterial;

        public RetreatCommand()
        {
        }

        public override void Excute()
        {
            if (mRenderer == null)
            {
                // The mesh is the child that shares the ship's own name under the ship transform.
                GameObject mesh = ship.UnitTransform.Find(ship.UnitTransform.name + "/" + ship.UnitTransform.name).gameObject;
                mRenderer = mesh.GetComponent<SkinnedMeshRenderer>();
                originalMaterial = mRenderer.material;
                buildingMaterial = Summoner.AssetManager.LoadMaterialSync("BornShipEffect");
                mRenderer.material = buildingMaterial;
                fx = Summoner.AssetManager.LoadGameObjectPooledSync("fx_battle_shipeffect_retreat");
                fx.transform.SetParent(ship.UnitTransform);
                fx.transform.localPosition = Vector3.zero;
                fx.transform.localScale = Vector3.one;
                BattleTool.Controller.RemoveShip(ship);
                ship.ClearShip();
            }
            if (bornTime < 3.5f)
            {
                // _growValue rises from 3 to 7 between 1 s and 2 s and holds from 2 s to 2.5 s. It
                // then falls from -7 toward -11 by 3.5 s, after which bornTime stops advancing.
                if (bornTime > 1 && bornTime <= 2)
                {
                    mRenderer.material.SetFloat("_growValue", -1 + bornTime * 4);
                }
                else if (bornTime > 2.5f)
                {
                    mRenderer.material.SetFloat("_growValue", 3 - bornTime * 4);
                }
                bornTime += TimeManager.DeltaTime;
            }
        }

        public void SetParam(ShipController mShip, float delay, float duration)
        {
            DelayTime = delay;
            DurationTime = duration;
            IsConstant = true;
            ship = mShip;
        }

        public void Reset()
        {
            mRenderer = null;
            bornTime = 0;
        }

        public override void Exit()
        {
            Summoner.AssetManager.DeleteAsset(fx);
            mRenderer.material = originalMaterial;
            Summoner.AssetManager.DeleteAsset(ship.UnitTransform.gameObject);
        }

        public void Recycle()
        {
            ObjectPool.Instance.Store(this);
        }
    }
}
