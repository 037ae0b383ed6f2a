/*
 * Carries a level order, an unlocked collectable and a callback for an upgrade dialog, with no
 * tracking source.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class UpgradeDialogContext : DialogContext
{
    public int LevelOrder;
    public ICollectable unlockObject;
    public Action callback;

    public UpgradeDialogContext() : base((MessageTracking)null)
    {

    }
}
