// The host: builds the scenes the engine would load, sets their serialized fields and runs frames, printing what the scripts log.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        EntityController king = null, pet = null;
        Engine.RegisterScene("Arena", () =>
        {
            king = new GameObject("King").AddComponent<EntityController>();
            king.SetTeam(1);
            pet = new GameObject("Pet").AddComponent<EntityController>();
            pet.LinkTeam(king);
        });
        SceneManager.LoadScene("Arena");
        Engine.Step(10);
        king.SetTeam(2, false);
        Debug.Log($"King team {king.Team}, pet team {pet.Team} (original {pet.OriginalTeam})");
        return Engine.Exceptions.Count == 0 ? 0 : 1;
    }
}
