/*
 * Runs a three-step bag sequence. Turning the lock to 90 degrees on x enables the bag top with a
 * hint. Opening the cap swings it and enables the paper 0.4 s later. Touching the paper slides it
 * out, then 0.65 s later kills it and enables the card with a hint.
 */
using UnityEngine;

public class PurseView : View {
    private static string BAG_LOCK = "bagLock", BAG_CAP = "bagCap", BAG_PAPER = "bagPaper";

    public Touchable paper, card, bagTop;

    public override void ReceiveComponentEvent(BaseComponent component,
        BaseComponent.ComponentEventType evt, object value) {
        base.ReceiveComponentEvent(component, evt, value);
        if (component.componentId == BAG_LOCK) {
            LeanTween.rotateLocal(component.gameObject, new Vector3(90, 0, 0), 0.8f).setEaseOutCubic()
                .setOnComplete(BagUnlocked);
        }

        if (component.componentId == BAG_CAP) {
            LeanTween.rotateLocal(component.gameObject, new Vector3(0, -150, 0), 2).setEaseOutBack();
            Invoke(nameof(EnablePaper), 0.4f);
        }

        if (component.componentId == BAG_PAPER) {
            LeanTween.moveLocal(paper.gameObject, new Vector3(-0.008f, 0.032f, 0.15f), 0.7f).setEaseOutCubic();
            Invoke(nameof(EnableCard), 0.65f);
        }
    }

    private void EnablePaper() {
        paper.Enable(true, true);
        Level.instance.EnableHint(paper, true);
    }

    private void EnableCard() {
        // This runs 0.65 s into the paper's 0.7 s slide, just before it ends.
        paper.Kill(false);
        card.Enable(true, true);
        Level.instance.EnableHint(card, true);
    }

    private void BagUnlocked() {
        Sounds.instance.Play("keyLocking", 0.5f, false);
        bagTop.Enable(true, true);
        Level.instance.EnableHint(bagTop, true);
    }
}
