/*
 * Dialog text box driven by a BoxEffect: Show sets the text, activates the object and plays the
 * show effect, Hide plays the hide effect, and the effect's EffectHidden callback deactivates the
 * object and fires a DialogHidden system event.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextBox : MonoBehaviour, IEffectParent
{
    public Text textfield;
    public BoxEffect effect;
    public string text;

    bool shown;
    bool inited;

    public GameObject tapper;
    Vector3 activePosition;

    public void Init()
    {
        if (inited)
        {
            return;
        }

        inited = true;
        effect.parent = this;
        effect.Init();
    }

    public void Activate(bool flag)
    {
        if (!flag)
        {
            activePosition = transform.position;
            // Deactivation moves the box far off-screen instead of disabling it, keeping its last
            // position for Activate(true).
            transform.position = new Vector3(-10000, 0, 0);
        }
        else
        {
            transform.position = activePosition;
        }
    }

    public void Show(string t, float delay = 0f, bool canTap = true)
    {
        // Repeating Show with the text already displayed does nothing, so the effect is not
        // restarted.
        if (shown && t == text)
        {
            return;
        }

        shown = true;
        text = t;
        textfield.text = text;
        gameObject.SetActive(true);
        effect.Show(delay);
        tapper.SetActive(canTap);
    }

    public void Hide(bool waitForShow = true)
    {
        shown = false;
        effect.Hide(waitForShow);
    }

    #region IEffectParent implementation

    public void EffectShown()
    {  
    }

    public void EffectHidden()
    {
        shown = false;
        gameObject.SetActive(false);

        EventManager.FireSystemEvent(EventManager.SystemEventType.DialogHidden, this);
    }

    #endregion
}
