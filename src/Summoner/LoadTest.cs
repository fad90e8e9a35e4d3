/*
 * Test component whose only active code runs on application quit. It deletes each asset tracked in
 * _curList through AssetManager and then disposes the AssetManager singleton.
 */
using System.Collections.Generic;
using Summoner;
using UnityEngine;

namespace Summoner
{
    public class LoadTest : MonoBehaviour
    {
        private Texture2D _texture;
        private bool _isInit = false;
        private string[] _assetnames = new[] { "Capsule","Cube", "Cylinder", "Sphere"};
        private List<Object> _curList = new List<Object>();
        private string _text = string.Empty;
        void Awake()
        {

        }

        private void LoadMusic()
        {

        }
    
        void LoadAsync()
        {

        }

        private void OnAssetLoaded(object obj)
        {

        }

        void LoadSync()
        {
        }

        void Clear()
        {
            
        }

        void OnGUI()
        {

        }

        void OnApplicationQuit()
        {
            // foreach casts every entry to GameObject, so the list must hold only GameObjects or
            // the cast throws.
            foreach (GameObject go in _curList)
            {
                AssetManager.DeleteAsset(go);
            }
            // Disposal follows the per-asset deletes so each DeleteAsset call still reaches a live
            // manager.
            Singleton<AssetManager>.Instance.Dispose();
        }
    }
}
