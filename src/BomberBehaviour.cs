/*
 * Switches a bomber between one flying object and a set of animation objects. Init shows only the
 * flyer, PlayAnim hides it and shows every animation object, and CloseAll hides everything.
 */
using UnityEngine;

public class BomberBehaviour : MonoBehaviour
{
    public GameObject flyObj;
    public GameObject[] animObjs;

    public void Init()
    {
        CloseAll();
        flyObj.SetActive(true);

        for (int i = 0; i < animObjs.Length; i++)
        {
            animObjs[i].SetActive(false);
        }
    }

    public void PlayAnim()
    {
        flyObj.SetActive(false);

        for (int i = 0; i < animObjs.Length; i++)
        {
            animObjs[i].SetActive(true);
        }
    }

    public void CloseAll()
    {
        flyObj.SetActive(false);
        for (int i = 0; i < animObjs.Length; i++)
        {
            animObjs[i].SetActive(false);
        }
    }
}
