/// <summary>
/// A pet cell, locked below the level that unlocks the pet.
/// </summary>
public class TooltipPresetPet : TooltipPreset
{
    public string PetName;
    public int UnlocksAtLevel;
}
