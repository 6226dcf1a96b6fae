using System.Collections.Generic;
using UnityEngine;

namespace Heroes
{
    /// <summary>
    /// A hero as the party-slot shop sells it: its name, price, portrait, synergies and texts.
    /// </summary>
    public class Hero : ScriptableObject
    {
        public string Name;
        public int Cost;
        public Sprite Sprite;
        public List<SynergyData> HeroSynergies = new List<SynergyData>();
        public string TooltipText = "";
        public string TooltipTextExtended = "";
        public string FlavorText = "";
    }
}
