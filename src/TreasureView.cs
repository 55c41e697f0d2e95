/*
 * Unlocks a chest through chained tweens. The key target moves the key to the lock, and
 * KeyInstered plays a sound and spins it a full turn. Unlocked drops the lock bottom, which is
 * destroyed when done, and pulls the key back. ChestUnlocked destroys the key and lock and enables
 * the chest with a hint. Touching the chest then swings its lid open and enables the piece 0.3 s
 * later.
 */
using UnityEngine;

public class TreasureView : View {
    private static string KEY_TARGET = "keyTarget";
    private static string CHEST_TOUCH = "chestTouch";
    public Touchable piece, chest;

    public GameObject key, lockBottom, lockFull;

    public override void ReceiveComponentEvent(BaseComponent component,
        BaseComponent.ComponentEventType evt, object value) {
        base.ReceiveComponentEvent(component, evt, value);
        if (component.componentId == KEY_TARGET) {
            LeanTween.moveLocal(key, new Vector3(1.088f, -0.301f, 5.098f), 0.5f).setDelay(0.5f).setEaseOutCubic()
                .setOnComplete(KeyInstered);
        }

        if (component.componentId == CHEST_TOUCH) {
            Sounds.instance.Play("creakWeak", 0.5f, false);
            LeanTween.rotateAroundLocal(chest.gameObject, new Vector3(1, 0, 0), -100, 1.5f).setEaseOutBack();
            Invoke(nameof(EnablePiece), 0.3f);
        }
    }

    private void EnablePiece() {
        piece.Enable(true, true);
        Level.instance.EnableHint(piece, true);
    }

    private void KeyInstered() {
        Sounds.instance.Play("insertKey", 0.5f, false);
        LeanTween.rotateAroundLocal(key, new Vector3(0, 1, 0), 360, 0.5f).setEaseOutBack().setOnComplete(Unlocked)
            .setDelay(0.3f);
    }

    private void Unlocked() {
        Sounds.instance.Play("unlockDoor", 0.5f, false);
        LeanTween.moveLocalZ(lockBottom, -0.084f, 0.7f).setEaseOutCubic().setDestroyOnComplete(true);
        // ChestUnlocked follows the key's 0.5 s tween rather than the lock bottom's 0.7 s one;
        // both z values are absolute targets, not offsets.
        LeanTween.moveLocalZ(key, 5.057f, 0.5f).setEaseOutCubic().setOnComplete(ChestUnlocked);
    }

    private void ChestUnlocked() {
        chest.Enable(true, true);
        Destroy(lockFull);
        Destroy(key);
        Level.instance.EnableHint(chest, true);
    }
}
