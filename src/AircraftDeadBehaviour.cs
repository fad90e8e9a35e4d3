/*
 * Plays an aircraft's crash once enabled. It levels the pitch and attaches hit, smoke and
 * wing-fire effects, then Update waits until the animated model drops to world height 0. At that
 * point it removes the effects, spawns a wreck effect, asks Controller to remove the plane model
 * and disables itself, so the cleanup runs once per enable. The wreck effect is deleted two
 * seconds later by a coroutine hosted on the CoroutineManager singleton.
 */
using UnityEngine;

public class AircraftDeadBehaviour : MonoBehaviour
{
	public Game.Battle.AircraftController Controller { get; set; }

	private GameObject smoke;
	private GameObject fire;
	private GameObject smokefire;
	private Transform animObj;

	private void OnEnable()
	{
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, transform.eulerAngles.z);
		// The animated model is the child named like this GameObject; Update reads its height, and
		// the smoke and wing effects follow it as children.
		animObj = transform.Find(gameObject.name);

		// The hit effect is not parented, so it stays where the plane was hit.
		fire = Summoner.AssetManager.LoadGameObjectSync("aircraft_behit");
		fire.transform.position = this.transform.position;
		fire.transform.localScale = Vector3.one;
		fire.name = "aircraft_behit";

		smoke = Summoner.AssetManager.LoadGameObjectSync("aircraft_down_Fj");
		smoke.transform.SetParent(animObj);
		smoke.transform.localPosition = Vector3.zero;
		smoke.transform.localScale = Vector3.one;
		if (smoke.transform.Find("SmokeTrail") != null)
		{
			// Clear drops any points the trail already holds, so no streak is drawn from where the
			// object was before.
			smoke.transform.Find("SmokeTrail").GetComponent<TrailRenderer>().Clear();
		}

		smokefire = Summoner.AssetManager.LoadGameObjectSync("aircraft_wing");
		smokefire.transform.position = this.transform.position;
		smokefire.transform.SetParent(animObj);
		smokefire.transform.localPosition = Vector3.zero;
		smokefire.transform.localScale = Vector3.one;
		smokefire.name = "aircraft_wing";
		if (smokefire.transform.Find("trail01") != null)
		{
			smokefire.transform.Find("trail01").GetComponent<TrailRenderer>().Clear();
		}
		if (smokefire.transform.Find("trail02") != null)
		{
			smokefire.transform.Find("trail02").GetComponent<TrailRenderer>().Clear();
		}
	}

    private void Update()
    {
        if (animObj.transform.position.y <= 0f)
        {
            // 销毁烟火资源
            if (this.fire != null)
            {
                Summoner.AssetManager.DeleteAsset(this.fire);
            }

            if (this.smokefire != null)
            {
                smokefire.transform.SetParent(null);
                Summoner.AssetManager.DeleteAsset(this.smokefire);
            }

            if (this.smoke != null)
            {
                this.smoke.transform.SetParent(null);
                this.smoke.name = "aircraft_down_Fj";
                Summoner.AssetManager.DeleteAsset(this.smoke);
            }
            GameObject effect = Summoner.AssetManager.LoadGameObjectSync("aircraft_dead");
            effect.transform.position = this.animObj.position;
            Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(DelayRecycleFx(effect));
            // Controller must be set before the model reaches height 0.
            this.Controller.RemovePlaneModel();
            this.enabled = false;
        }
    }

    private System.Collections.IEnumerator DelayRecycleFx(GameObject fx)
    {
        yield return StaticCoroutine.WaitForSecond(2);

        if (fx != null)
        {
            fx.name = "aircraft_dead";
            Summoner.AssetManager.DeleteAsset(fx);
        }
    }
}
