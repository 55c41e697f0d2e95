// Stand-in for the Unity engine's UnityEngine.UI: graphics keep their colour, text and sprite; a Button holds its
// onClick event (Host.Tap invokes it). No layout or drawing. There is no UI Slider here: the project has its own.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
		public virtual void SetNativeSize() { }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public FontStyle fontStyle { get; set; }
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }

		public override void SetNativeSize()
		{
			if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }

		public override void SetNativeSize()
		{
			if (texture != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
		}
	}

	public class Selectable : UIBehaviour
	{
		Graphic target;

		public bool interactable { get; set; } = true;
		// Unset, the target graphic is the Image on the same object, as the editor wires it.
		public Graphic targetGraphic { get => target ? target : GetComponent<Image>(); set => target = value; }
		public Image image { get => targetGraphic as Image; set => target = value; }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}
}
