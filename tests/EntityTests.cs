/*
 * Checks that a linked unit follows its owner's later team changes, and that OriginalTeam moves
 * too unless SetTeam is given false.
 */
using UnityEngine;
using Xunit;

public class EntityTests : World
{
    [Fact]
    public void LinkedEntityFollowsOwnersLaterTeamChanges()
    {
        var owner = new GameObject("owner").AddComponent<EntityController>();
        owner.SetTeam(2);
        var pet = new GameObject("pet").AddComponent<EntityController>();
        pet.LinkTeam(owner);
        Assert.Equal((2, 2), (pet.Team, pet.OriginalTeam));

        owner.SetTeam(3, false);
        Assert.Equal((3, 2), (pet.Team, pet.OriginalTeam));
        owner.SetTeam(1);
        Assert.Equal((1, 1), (pet.Team, pet.OriginalTeam));
    }
}
