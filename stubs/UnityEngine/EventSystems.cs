// Stand-in for the Unity engine's UnityEngine.EventSystems. There is no UI layout in this stand-in, so a UI raycast
// finds nothing; taps reach objects through Host.Tap.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		static EventSystem currentSystem;

		public static EventSystem current
		{
			get
			{
				if (!currentSystem) currentSystem = new EventSystem();
				return currentSystem;
			}
			set => currentSystem = value;
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}
}
