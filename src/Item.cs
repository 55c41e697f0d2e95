/*
 * Inventory item asset that holds only its sprite; CreateAssetMenu lists it in the editor's Create
 * menu.
 */
using UnityEngine;

[CreateAssetMenu]
public class Item : ScriptableObject
{
    public Sprite sprite;
}
