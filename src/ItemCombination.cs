/*
 * One recipe of the inventory: dropping either item on the other takes one of each away and gives
 * the result. The list lives on the Inventory, filled in as the scene would.
 */
[System.Serializable]
public class ItemCombination {

	public string itemId1;
	public string itemId2;
	public string resultItemId;

	/// <summary>
	/// The order does not matter: the dragged item may be either of the two.
	/// </summary>
	internal bool Matches(string a, string b) {
		return (a == itemId1 && b == itemId2) || (a == itemId2 && b == itemId1);
	}
}
