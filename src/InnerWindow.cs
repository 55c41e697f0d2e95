/*
 * Wraps a BoxEffect as an inner panel of a HelpWindow and forwards the effect's shown and hidden
 * callbacks to that manager; Init must run first to link them.
 */
using UnityEngine;

public class InnerWindow : MonoBehaviour, IEffectParent {

    public HelpWindow manager;
    public BoxEffect effect;

    public void Open() {
        effect.Show(0f, 1f);
    }

    public void Close() {
        effect.Hide();
    }

    public void EffectShown() {
        manager.InnerWindowOpened();
    }

    public void EffectHidden() {
        manager.InnerWindowClosed();
    }

    public void Init() {
        effect.Init();
        effect.parent = this;
    }
}
