/*
 * Base for ScriptableObject assets in which each subclass supplies its own Reset.
 */
using UnityEngine;

public abstract class ResettableScriptableObject : ScriptableObject {

	public abstract void Reset();

}
