/*
 * A Text subclass whose Awake adds nothing to the base behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class Touchable : Text
{
    protected override void Awake()
    {
        base.Awake();
     
    }
}
