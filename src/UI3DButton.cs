using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 2D-3D按钮屏蔽和屏蔽解锁
/// </summary>
public static class UI3DButton
{
    /// <summary>
    /// Callback for the trigger component.
    /// </summary>
    public delegate void Callback(GameObject go);

    /// <summary>
    /// Mapping of object -> delegate.
    /// </summary>
    private static Dictionary<GameObject, Callback> mTriggers = new Dictionary<GameObject, Callback>();

	private static Camera m_camera = null;


    /// <summary>
    /// Add a new listener to the list.
    /// </summary>
    public static void Add(GameObject obj, Callback callback)
    {
        // A second Add for the same object keeps the first callback.
        if (!mTriggers.ContainsKey(obj))
        {
            mTriggers.Add(obj, callback);
        }
    }
    /// <summary>
    /// 移除监听
    /// </summary>
    /// <param name="obj"></param>
    public static void Remove(GameObject obj)
    {
        if (mTriggers.ContainsKey(obj))
        {
            mTriggers.Remove(obj);
        }
    }
    /// <summary>
    /// Clear the mapping.
    /// </summary>
    public static void Clear()
    {
        mTriggers.Clear();
    }
    /// <summary>
    /// 取得屏幕射线和碰撞体的碰撞点
    /// </summary>
    /// <param name="distance"></param>
    /// <returns></returns>
    public static GameObject GetRayModel(float distance)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, distance))
        {
            return hit.collider.gameObject;
        }
        return null;
    }

	/// <summary>
	/// 是不是点击了UI，返回TRUE 则点击到了3DUI
	/// </summary>
	public static bool isHandClickUI ()
	{
		RaycastHit hit;

		// The camera is looked up by path once and cached; while it is not found, the lookup
		// repeats on every call.
		if(m_camera == null)
		{ 
			//UGUI的相机必须走“UI Root/UICamera”这个路径
			GameObject cameraObj = GameObject.Find ("UI Root/UICamera");
			if(cameraObj != null) m_camera = cameraObj.GetComponent<Camera> ();
		}
		if (m_camera != null) 
		{
			Ray ray = m_camera.ScreenPointToRay (Input.mousePosition);
			// Only the first hit within 800 units counts, so a non-UI collider in front returns
			// false.
			if(Physics.Raycast(ray,out hit,800))
			{

			    if (hit.collider.gameObject.layer == LayerMask.NameToLayer ("UI")) 
				{
					return true;
				}
			 return false;
			}
		}
		return false;

	}
}
