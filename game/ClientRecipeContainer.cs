/*
 * Holds a client recipe element and an index on a GameObject, with plain get and set access and no
 * logic.
 */
using UnityEngine;
using System;

public class ClientRecipeContainer : MonoBehaviour
{
	#region Member Fields..
	private ClientRecipesElement m_recipe_element = null;
	#endregion

	#region Public Properties..
	public ClientRecipesElement recipe_element
	{
		get { return m_recipe_element; }
		set { m_recipe_element = value; }
	}
	public int Index { get; set; }
	#endregion
}
