/*
 * Checks conditions for ConditionCollection. Conditions are shared assets: ConditionReaction writes
 * the flag on the asset itself, so a required condition holds exactly when its asset is satisfied.
 */
public static class AllConditions {

	public static bool CheckCondition (Condition required) {
		return required.satisfied;
	}
}
