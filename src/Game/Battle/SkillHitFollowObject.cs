/*
 * Keeps its object over a target's ground position: each frame, while the target is active, it
 * copies the target's x and z and keeps its own y.
 */
using UnityEngine;

namespace Game.Battle
{
    public class SkillHitFollowObject : MonoBehaviour
    {
        private Transform target;

        public SkillHitFollowObject()
        {

        }

        private void Start()
        {

        }

        public static SkillHitFollowObject Get(GameObject go)
        {
            var follower = go.GetComponent<SkillHitFollowObject>();
            if (follower == null) {
                follower = go.AddComponent<SkillHitFollowObject>();
            }
            // Whether the component is reused or newly added, Get clears the target, so a pooled
            // object stops following its previous one.
            follower.target = null;
            return follower;
        }

        public void SetTarget(Transform t)
        {
            this.target = t;
        }

        private void Update()
        {
            if (target != null && target.gameObject.activeInHierarchy) {
                transform.localPosition = new Vector3(target.position.x, transform.localPosition.y, target.position.z);
            }
        }
    }
}
