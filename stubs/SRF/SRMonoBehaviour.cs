// Stand-in for SRF (the support library of SRDebugger): SRMonoBehaviour, a MonoBehaviour that caches its GameObject.
using UnityEngine;

namespace SRF
{
    public abstract class SRMonoBehaviour : MonoBehaviour
    {
        private GameObject _gameObject;

        public GameObject CachedGameObject
        {
            get
            {
                if (_gameObject == null)
                {
                    _gameObject = base.gameObject;
                }
                return _gameObject;
            }
        }
    }
}
