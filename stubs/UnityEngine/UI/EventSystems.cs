// Stand-in for UnityEngine.EventSystems (Unity engine API, not rebuilt): UIBehaviour, the click handler and its
// event data; the host's touch on a UI object is delivered as Unity's event system would.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected UIBehaviour() { }

		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }
		public bool IsDestroyed() { return this == null; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	public class BaseEventData
	{
		internal BaseEventData() { }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		internal PointerEventData() { }

		public InputButton button { get; set; } = InputButton.Left;
	}

	// The host's side of the event system: a tap on a UI object goes, as Unity's ExecuteEvents.ExecuteHierarchy
	// sends it, to the nearest object (itself or a parent) with an active and enabled handler; exceptions thrown
	// by the handler are logged (Engine.Report) as Unity logs them, not rethrown.
	internal static class UIEvents
	{
		// Returns the object whose handlers got the click, or null if none could take it.
		internal static GameObject Click(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
		{
			var data = new PointerEventData { button = button };
			return Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
		}

		static GameObject Send<T>(GameObject target, Action<T> deliver) where T : class, IEventSystemHandler
		{
			for (var t = target == null ? null : target.transform; t != null; t = t.parent)
			{
				var handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
				if (handlers.Count == 0) continue;
				foreach (var h in handlers)
				{
					try { deliver(h); }
					catch (Exception e) { Engine.Report(e, h as Object); }
				}
				return t.gameObject;
			}
			return null;
		}
	}
}
