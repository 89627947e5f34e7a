using UnityEngine;

/// <summary>The own player's condition manager: the field player's conditions, on the own player.</summary>
public class PlayerConditionManager : FieldPlayerConditionManager
{
}
