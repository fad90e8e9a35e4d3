/*
 * Plain holder pairing a card transform with its own transform and a selection flag.
 */
using UnityEngine;

public class WarhItem
{
    public Transform card;
    public Transform self;
    public bool isSelect;

    public WarhItem()
    {
    }

    public WarhItem(Transform _card, Transform _self, bool _isSelect)
    {
        card = _card;
        self = _self;
        isSelect = _isSelect;
    }
}
