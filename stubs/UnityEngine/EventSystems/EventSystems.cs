// Stand-in for Unity's UnityEngine.EventSystems (pointer data, handler interfaces, UIBehaviour).
namespace UnityEngine.EventSystems {
	public class BaseEventData { }

	public class PointerEventData : BaseEventData {
		/// <summary>
		/// Only position, delta and scrollDelta exist here, while Unity's PointerEventData also
		/// carries the button, pointerId, clickCount and raycast results.
		/// </summary>
		public Vector2 position, delta, scrollDelta;
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData e); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData e); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData e); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData e); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData e); }

	public abstract class UIBehaviour : MonoBehaviour {
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}
