using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The escape objects asset (Objects/GameObjects): tools, items and the whole tunnel length.
/// </summary>
public class ObjectListVO : ScriptableObject
{
    public float TotalTunnelLength;
    public List<ToolVO> Tools;
    public List<ItemVO> Items;
}
