/*
 * Condition assets hold a satisfied flag. A ConditionCollection fires its reactions only when
 * every required condition passes AllConditions.CheckCondition.
 */
using UnityEngine;

public class Condition : ScriptableObject {
	public string description;
	public bool satisfied;
	public int hash;
}
public class ConditionCollection : ScriptableObject {
	public string description;
	public Condition[] requiredConditions = new Condition[0];
	public ReactionCollection reactionCollection;

	/// <summary>
	/// Returns false at the first unmet condition without reacting. An empty list passes, so it
	/// reacts and returns true, and it also returns true when no reactionCollection is set.
	/// </summary>
	public bool CheckAndReact() {
		for (var i = 0; i < requiredConditions.Length; i++) {
			if (!AllConditions.CheckCondition(requiredConditions[i]))
				return false;
		}
		if(reactionCollection)
			reactionCollection.React();
		return true;
	}
}
