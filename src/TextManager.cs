/*
 * Marks the object that shows a level's messages; TextReaction finds it, while the message itself
 * goes through LevelUI.DisplayMessage.
 */
using UnityEngine;

public class TextManager : MonoBehaviour {
}
