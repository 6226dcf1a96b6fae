using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tooltip's columns in order, as a hero carries its tooltip layout.
/// </summary>
public class TooltipColumnOrder : MonoBehaviour
{
    public List<TooltipColumnSetup> List = new List<TooltipColumnSetup>();
}
