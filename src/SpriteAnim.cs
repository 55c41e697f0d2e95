/*
 * Frame-by-frame sprite animation: Update advances one frame whenever more than speed seconds have
 * passed while playing, and RenderFrame pushes the current sprite from the chosen AnimSpriteSet
 * into whichever SpriteRenderer, MeshRenderer material or UI Image the target object has. Reaching
 * endFrame wraps back to startFrame, or destroys the object when hideOnComplete is set.
 */
using UnityEngine;
using System;

public class SpriteAnim : MonoBehaviour
{
    public GameObject AnimatedGameObject;
    public AnimSpriteSet[] AnimationSets; 
    public int frame;
    /// <summary>
    /// -1 means the length of the first set, resolved in Start.
    /// </summary>
    public int endFrame = -1;
    public int currentAnimation;
    public int startFrame;
    /// <summary>
    /// Seconds between frames; 0.07 gives about 14 frames per second.
    /// </summary>
    public float speed = 0.07f;
    public float lastTime;
    public bool playing;
    SpriteRenderer spriteRenderer;
    MeshRenderer meshRenderer;
    UnityEngine.UI.Image image;
    public bool hideOnComplete;

    void Start()
    {
        frame = startFrame;

        if (endFrame == -1)
        {
            endFrame = AnimationSets[0].Anim_Sprites.Length;
        }

        if (AnimatedGameObject == null)
        {
            AnimatedGameObject = gameObject;
        }

        spriteRenderer = AnimatedGameObject.GetComponent<SpriteRenderer>();
        meshRenderer = AnimatedGameObject.GetComponent<MeshRenderer>();
        image = AnimatedGameObject.GetComponent<UnityEngine.UI.Image>();
    }

    public void SetAnimation(int id)
    {
        currentAnimation = id;
        // Switching sets the end to the new set's length but keeps the frame index; RenderFrame
        // resets it to 0 if it lies past the new set's end.
        endFrame = AnimationSets[id].Anim_Sprites.Length;
        RenderFrame();
    }

    public void Play()
    {
        playing = true;
    }

    public void Stop(int f = -1)
    {
        if (f != -1)
        {
            frame = f;
        }

        playing = false;
        RenderFrame();
    }

    public void SetSpeed(float s)
    {
        speed = s;
    }

    public void SetFrame(int frameId)
    {
        frame = frameId;
        RenderFrame();
    }

    void Update()
    {
        if (playing && Time.time - lastTime > speed)
        {
            lastTime = Time.time;
            ShowNextFrame();
        }
    }

    public void ShowPreviousFrame()
    {
        frame--;

        if (frame < 0)
        {
            frame = AnimationSets[currentAnimation].Anim_Sprites.Length - 1;
        }

        RenderFrame();
    }

    public void ShowNextFrame()
    {
        frame++;

        // With four sprites and startFrame 0, frame goes 1, 2, 3, then 4 equals endFrame, so
        // OnComplete sets it back to 0 before rendering.
        if (frame == endFrame)
        {
            OnComplete();
        }

        RenderFrame();
    }

    void OnComplete()
    {
        frame = startFrame;

        if (hideOnComplete)
        {
            // Destroy takes effect at the end of the frame, so the RenderFrame after this still
            // runs.
            Destroy(gameObject);
        }
    }

    void RenderFrame()
    { 
        if (frame >= AnimationSets[currentAnimation].Anim_Sprites.Length || 
            currentAnimation > AnimationSets.Length - 1)
        {
            frame = 0;
        }

        Sprite img = AnimationSets[currentAnimation].Anim_Sprites[frame];

        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = img;
        }

        if (meshRenderer != null)
        {
            meshRenderer.material.mainTexture = img.texture;
        }

        if (image != null)
        {
            image.sprite = img;
            image.SetNativeSize();
        }
    }
}

[System.Serializable]
public class AnimSpriteSet
{
    public string AnimationName;
    public Sprite[] Anim_Sprites;
}
