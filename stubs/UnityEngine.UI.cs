// Stand-in for the engine's UI, events and event system (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems): plain state with no drawing.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		private readonly List<Action> listeners = new List<Action>();

		public void AddListener(Action call) => listeners.Add(call);

		public void RemoveAllListeners() => listeners.Clear();

		public void Invoke() => listeners.ToList().ForEach(call => call());
	}

	public class UnityEvent<T0>
	{
		private readonly List<Action<T0>> listeners = new List<Action<T0>>();

		public void AddListener(Action<T0> call) => listeners.Add(call);

		public void RemoveAllListeners() => listeners.Clear();

		public void Invoke(T0 arg0) => listeners.ToList().ForEach(call => call(arg0));
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
	}

	public class Button : MonoBehaviour
	{
		public UnityEvent onClick = new UnityEvent();
		public bool interactable = true;

		/// <summary>
		/// Reads nothing from eventData, while Unity's Button acts only on a left-button click.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (gameObject.activeInHierarchy && interactable)
			{
				onClick.Invoke();
			}
		}
	}

	public class Scrollbar : MonoBehaviour
	{
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		private float current;

		public float value
		{
			get => current;
			// Unity clamps the value to 0..1; this stub stores it unclamped.
			set
			{
				if (current != value)
				{
					current = value;
					onValueChanged.Invoke(value);
				}
			}
		}
	}
}
