// Stand-in for Unity's UI, event system and events (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events): the state the game sets, and the actions a scene wires to a button.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [System.Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> actions = new List<UnityAction>();

        public void AddListener(UnityAction action)
        {
            this.actions.Add(action);
        }

        public void Invoke()
        {
            foreach (var action in this.actions.ToArray())
            {
                action();
            }
        }
    }
}
