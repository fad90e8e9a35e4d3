/*
 * Serializable holder pairing a GameObject reference with a UI Text component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class CheatItem
{
    public GameObject okObj;
    public Text text;
}
