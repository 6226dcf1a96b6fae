/*
 * Holds one hero's duel snapshot (ID, level, XP, skin, item IDs and a free-form meta object) and
 * converts it to and from the JSON keys id, level, xp, items, meta and skin. A card is built
 * either from server JSON or from a local HeroDataRework, and Serialize writes the same keys that
 * the JSON constructor reads back.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// This class represents a hero in the duel party
/// </summary>
public class DuelHeroCard
{
    public string ID;
    public int Level;
    public int XP;
    public int Skin;

    public List<string> Items = new List<string>();

    public JObject Meta = new JObject();

    public DuelHeroCard() { }

    /// <summary>
    /// Parse a DuelHeroCard from server data
    /// </summary>
    /// <param name="data"></param>
    public DuelHeroCard(JToken data)
    {
        // Input that IsNullOrEmpty rejects leaves every field at its default, so ID stays null and
        // Items stays an empty list.
        if (data.IsNullOrEmpty())
            return;

        ID = (string)data["id"];
        Level = (int)data["level"];
        XP = (int)data["xp"];
        // "items" is read unconditionally, while "meta" and "skin" are optional and keep their
        // defaults when absent.
        Items = data["items"].ToObject<List<string>>();
        if(data["meta"] != null)
            Meta = (JObject)data["meta"];

        if (data["skin"] != null)
            Skin = (int)data["skin"];


    }

    public DuelHeroCard(HeroDataRework heroDataRework)
    {
        if (heroDataRework == null)
            return;

        ID = heroDataRework.ID;
        Level = heroDataRework.Level;
        // XP is filled from the hero's Tokens count.
        XP = heroDataRework.Tokens;
        Skin = SkinManager.GetHeroEquippedSkinIndex(heroDataRework.ID);

        Items = new List<string>();

        // Empty item entries are skipped, so Items lists only equipped item IDs in order rather
        // than one entry per slot.
        foreach (var item in heroDataRework.Items)
            if (item)
                Items.Add(item.ID);

        // Only the biomancer stores meta; DuelSpawner.SpawnAtPosition turns these two keys back
        // into Krasis attributes on the spawned hero.
        if(heroDataRework.ID == "biomancer")
        {
            var att = heroDataRework.GetComponent<AttributeController>();
            var mut = (int)att.GetAttribute("KrasisMutation").Value;
            var zone = (int)att.GetAttribute("KrasisMutationZone").Value;

            Meta.Add("bioMut", mut);
            Meta.Add("bioRegion", zone);
        }
    }

    public JObject Serialize()
    {
        JObject data = new JObject();
        data.Add("id", ID);
        data.Add("level", Level);
        data.Add("xp", XP);
        data.Add("items", new JArray(Items));
        data.Add("meta", Meta);
        data.Add("skin", Skin);

        return data;
    }
}
