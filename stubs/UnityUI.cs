// Stand-in for Unity's UI (UnityEngine.UI, Events, EventSystems) and the social score type. Buttons
// are pressed by the host's click command; taps never fall on the UI.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public Events.UnityEvent onClick = new Events.UnityEvent();
		public Image image => GetComponent<Image>();
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;
		void OnEnable() { current = this; }
		public bool IsPointerOverGameObject(int pointerId) => false;
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IScore
	{
		long value { get; }
	}
}
