/*
 * Holds one buff per id together with the icon shown for it. A new buff is activated, a repeat is
 * stacked into the held one, and an event is raised for each receipt, stack and removal. Icons are
 * made on request and destroyed with their buff.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The buffs an entity holds, by id, with their icons.
/// </summary>
public class BuffController : MonoBehaviour
{
    [SerializeField] private BuffIcon iconPrefab;
    [SerializeField] private Transform iconContainer;

    private readonly Dictionary<string, BuffBase> buffs = new Dictionary<string, BuffBase>();
    private readonly Dictionary<string, BuffIcon> icons = new Dictionary<string, BuffIcon>();

    public Action<BuffBase> OnBuffReceive;
    public Action<BuffBase> OnBuffStack;
    public Action<BuffBase> OnBuffRemove;

    /// <summary>
    /// A new id is activated; an id already held is stacked into the held buff.
    /// </summary>
    public void ReceiveBuff(BuffBase buff, EntityController owner = null)
    {
        // The new instance is only merged into the held one: it is not stored, and the event
        // carries the held buff.
        if (buffs.TryGetValue(buff.Id, out var held))
        {
            held.Stack(buff);
            OnBuffStack?.Invoke(held);
            return;
        }

        // The buff is stored before Activate runs, so TryGetBuff finds it during activation. A
        // refused buff is taken out again along with any icon it requested.
        buffs[buff.Id] = buff;
        if (!buff.Activate(this, owner))
        {
            buffs.Remove(buff.Id);
            RemoveIcon(buff.Id);
            return;
        }
        OnBuffReceive?.Invoke(buff);
    }

    public bool TryGetBuff(string id, out BuffBase buff) => buffs.TryGetValue(id, out buff);

    public void RemoveBuff(string id)
    {
        if (!buffs.TryGetValue(id, out var buff)) return;
        buffs.Remove(id);
        buff.Deactivate();
        RemoveIcon(id);
        OnBuffRemove?.Invoke(buff);
    }

    public BuffIcon RequestBuffIcon(string id)
    {
        // A stored icon whose object was destroyed fails this check and is replaced.
        if (icons.TryGetValue(id, out var icon) && icon) return icon;
        icon = iconPrefab
            ? Instantiate(iconPrefab, iconContainer ? iconContainer : transform)
            : new GameObject("BuffIcon " + id).AddComponent<BuffIcon>();
        // Without a prefab a bare object is made and parented afterwards, keeping its local
        // position, under the container or this object.
        if (!iconPrefab) icon.transform.SetParent(iconContainer ? iconContainer : transform, false);
        icons[id] = icon;
        return icon;
    }

    private void RemoveIcon(string id)
    {
        if (!icons.TryGetValue(id, out var icon)) return;
        icons.Remove(id);
        // The entry is dropped even if its icon object is already gone.
        if (icon) Destroy(icon.gameObject);
    }
}
