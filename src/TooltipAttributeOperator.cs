using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a hero and holds back the parts that must wait until the hero joins the party; when it
/// does, they are told, and so is OnEnterParty.
/// </summary>
public class TooltipAttributeOperator : MonoBehaviour, IEnterParty
{
    public List<IEnterParty> tooltipChildren = new List<IEnterParty>();

    public Action<bool> OnEnterParty;

    public void EnterParty(bool isLoad = false)
    {
        tooltipChildren.ForEach(x => x.EnterParty(isLoad));
        OnEnterParty?.Invoke(isLoad);
    }
}
