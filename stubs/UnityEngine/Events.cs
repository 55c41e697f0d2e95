// Stand-in for the Unity engine's UnityEngine.Events: UnityEvent with listeners added at run time, and the
// UnityAction delegates.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		// Instantiate gives a copy its own listener list, as it would copy listeners wired in a scene.
		internal UnityEventBase Copy()
		{
			var copy = (UnityEventBase)MemberwiseClone();
			copy.CopyListeners();
			return copy;
		}

		internal abstract void CopyListeners();
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveAllListeners() => listeners.Clear();

		public void Invoke()
		{
			foreach (UnityAction a in listeners.ToArray()) a();
		}

		internal override void CopyListeners() => listeners = new List<UnityAction>(listeners);
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) => listeners.Add(call);

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0);
		}

		internal override void CopyListeners() => listeners = new List<UnityAction<T0>>(listeners);
	}
}
