using System;
using Heroes;

/// <summary>
/// A hero in a party slot: its level and the tokens held toward the next level.
/// </summary>
[Serializable]
public class HeroData
{
    public Hero Hero;
    public int Level = 1;
    public int Tokens;

    public int MaxLevel => 3;
    public int TokensPerLevel => 3;

    public HeroData()
    {
    }

    public HeroData(Hero hero)
    {
        Hero = hero;
    }

    public HeroData(HeroData heroData)
    {
        Hero = heroData.Hero;
        Level = heroData.Level;
        Tokens = heroData.Tokens;
    }

    public bool IsValid()
    {
        return Hero;
    }

    public void Clear()
    {
        Hero = null;
        Level = 1;
        Tokens = 0;
    }
}
