/*
 * Holds an entity's tags, type, team and party slot, and lets a linked entity follow its owner's
 * team changes through the OnChangeTeam callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EntityController : MonoBehaviour
{
    public List<string> Tags = new List<string>();

    public int Team;

    public int OriginalTeam = -1;

    public EntityType Type;

    public int partyDataPosition = -1;

    public Action<int, bool> OnChangeTeam;

    private EntityController ownerRef = null;

    public void SetTeam(int teamId, bool overrideOriginal = true)
    {
        Team = teamId;
        if (overrideOriginal)
        {
            OriginalTeam = teamId;
        }
        OnChangeTeam?.Invoke(teamId, overrideOriginal);
    }

    public void LinkTeam(EntityController owner)
    {
        ownerRef = owner;
        // Copies the owner's party slot, then its original team with override and its current team
        // without, so both fields match the owner. Subscribing makes each later change on the
        // owner, with its flag, repeat here until this object is destroyed.
        DefinePartyDataPosition(owner.GetPartyDataPosition());
        SetTeam(owner.OriginalTeam, true);
        SetTeam(owner.Team, false);
        owner.OnChangeTeam += SetTeam;
    }

    private void OnDestroy()
    {
        if (ownerRef) ownerRef.OnChangeTeam -= SetTeam;
    }
    public EntityController GetOwner()
    {
        return ownerRef;
    }

    public void DefinePartyDataPosition(int _index)
    {
        partyDataPosition = _index;
    }

    public int GetPartyDataPosition()
    {
        return partyDataPosition;
    }

    public bool IsOfTag(string tag)
    {
        return Tags.Contains(tag);
    }
}
