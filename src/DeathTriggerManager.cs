using System;
using UnityEngine;

namespace Wicked
{
    /// <summary>
    /// Scene-wide notice of every entity that dies.
    /// </summary>
    public class DeathTriggerManager : MonoBehaviour
    {
        public static DeathTriggerManager Instance;

        public Action<EntityController> OnEntityDie;

        private void Awake()
        {
            Instance = this;
        }
    }
}
