/*
 * Shows pooled UI particle effects at touch points on the scene's Canvas. The constructor
 * subscribes to InputManager touch start and touch up events and caches the Canvas found by name;
 * UnRegisterTouchEvent unsubscribes and empties the pool. Each touch start rents fx_ui_touch_01,
 * places it at the touch and returns it to the pool one second later. The swipe handlers move a
 * separate trail object, which is cleared and returned on touch up or swipe end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game.UI;
using Summoner;
using UnityEngine;
using UnityEngine.UI;

public class TouchEffect
{
    Transform _canvas;
    GameObject _touchFx;
    RectTransform _moveFx;
    GameObjectPoolCtr _poolCtrl = new GameObjectPoolCtr();

    public TouchEffect()
    {
        RegisterTouchEvent();
        // Needs a GameObject named "Canvas" in the scene; otherwise Find returns null and this
        // line throws.
        _canvas = GameObject.Find("Canvas").transform;
    }

    /// <summary>
    /// 主动移除触摸特效
    /// </summary>
    public void HideCurrentTouchEffect()
    {
        if (_touchFx != null)
        {
            _poolCtrl.ReturnToPool(_touchFx);
            _touchFx = null;
        }
    }

    public void Clear()
    {
        _poolCtrl.Clear();
        ClearMoveFX();
    }

    public void RegisterTouchEvent()
    {
        InputManager.Instance.touchStartEvent += OnTouchStart;
        InputManager.Instance.touchUpEvent += OnTouchUp;
    }

    public void UnRegisterTouchEvent()
    {
        InputManager.Instance.touchStartEvent -= OnTouchStart;
        InputManager.Instance.touchUpEvent -= OnTouchUp;

        Clear();
    }

    void OnTouchStart(Gesture gesture)
    {
        // Each touch overwrites _touchFx, but an earlier effect is still returned by its own
        // delayed coroutine.
        _touchFx = GetObject("fx_ui_touch_01");
        if (_touchFx != null)
        {
            _touchFx.transform.SetParent(_canvas);
            // The local position is reset after reparenting; anchoredPosition then sets the actual
            // screen spot.
            _touchFx.transform.localPosition = Vector3.zero;
            _touchFx.name = "fx_ui_touch_01";
            var rect = _touchFx.transform as RectTransform;
            rect.anchoredPosition = UIManager.Instance.TouchToRectPosition(gesture.position);
            // A shared coroutine runner is used because this class is not a MonoBehaviour.
            Manager.CoroutineManager.Instance.StartCoroutine(DelayRecycle(_touchFx));
        }
    }

    void OnTouchUp(Gesture gesture)
    {
        ClearMoveFX();
    }

    void OnSwipeStart(Gesture gesture)
    {
        _moveFx = GetObject("fx_ui_touch_02").GetComponent<RectTransform>();
        _moveFx.SetParent(_canvas);
        _moveFx.localPosition = Vector3.zero;
        _moveFx.name = "fx_ui_touch_02";
        _moveFx.gameObject.SetActive(true);
        _moveFx.anchoredPosition = UIManager.Instance.TouchToRectPosition(gesture.position);
    }

    void OnSwipe(Gesture gesture)
    {
        if (_moveFx != null)
        {
            _moveFx.anchoredPosition = UIManager.Instance.TouchToRectPosition(gesture.position);
        }
    }

    void OnSwipeEnd(Gesture gesture)
    {
        if (_moveFx != null)
        {
            _moveFx.anchoredPosition = UIManager.Instance.TouchToRectPosition(gesture.position);
            ClearMoveFX();
        }
    }

    void ClearMoveFX()
    {
        if (_moveFx != null)
        {
            // Particles are cleared before the object returns to the pool, so a reused trail
            // starts without old particles.
            var list = _moveFx.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < list.Length; ++i)
            {
                list[i].Clear();
            }
            _moveFx.gameObject.SetActive(false);
            _poolCtrl.ReturnToPool(_moveFx.gameObject);
            _moveFx = null;
        }
    }

    IEnumerator DelayRecycle(GameObject obj)
    {
        yield return new WaitForSeconds(1f);
        _poolCtrl.ReturnToPool(obj);
        _touchFx = null;
    }

    GameObject GetObject(string name)
    {
        // With no pooled object of this name, one instance is loaded from Resources/UI/ and handed
        // to the pool before renting.
        if (!_poolCtrl.HasPooledObject(name))
        {
            var prefab = UnityEngine.Object.Instantiate(Resources.Load("UI/" + name)) as GameObject;
            prefab.name = name;
            _poolCtrl.PrePooled(prefab, 1, 0);
        }
        return _poolCtrl.RentPooledObject(name);
    }
}
