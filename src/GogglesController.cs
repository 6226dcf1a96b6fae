/*
 * A single shared registry of hero entities that GogglesBuff checks payload owners against. The
 * first instance becomes Instance and moves to the scene root at the origin; any later one adds
 * its own hero to that instance and destroys itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GogglesController : MonoBehaviour
{
    public static GogglesController Instance;

    private List<EntityController> goggledHeroes = new List<EntityController>();

    private void Awake()
    {
        var entityController = gameObject.GetComponentPlugged<EntityController>();
        
        if (Instance)
        {
            Instance.AddHero(entityController);
            Destroy(gameObject);
        }
        else
        {
            AddHero(entityController);
            Instance = this;
            transform.SetParent(null);
            transform.position = Vector3.zero;
        }
    }

    private void AddHero(EntityController heroEntity)
    {
        // Destroyed heroes compare equal to null and are pruned before each add.
        goggledHeroes = goggledHeroes.Where(x => x != null).ToList();
        goggledHeroes.Add(heroEntity);
    }

    public bool IsHeroGoggled(EntityController heroEntity)
    {
        return goggledHeroes.Contains(heroEntity);
    }
}
