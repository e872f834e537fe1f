// Stand-in of the Unity engine: UI Text, the event system with the touch button's EventTrigger, and
// Social with its platform interfaces (a real platform, such as Play Games, is handed in as Social.Active).
using System;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public delegate void EventFunction<T>(T handler, BaseEventData eventData);

    public static class ExecuteEvents
    {
        public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (handler, data) => handler.OnPointerEnter((PointerEventData)data);
        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (handler, data) => handler.OnPointerDown((PointerEventData)data);

        /// <summary>
        /// Calls each handler of that kind on the object; false when it has none.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
        {
            T[] handlers = target.components.OfType<T>().ToArray();
            foreach (T handler in handlers)
                functor(handler, eventData);
            return handlers.Length > 0;
        }
    }

    /// <summary>
    /// Hands pointer enter, down, up and exit on to the callbacks that the scene gives it.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        public Action pointerEnter, pointerDown, pointerUp, pointerExit;

        public void OnPointerEnter(PointerEventData eventData) => pointerEnter?.Invoke();
        public void OnPointerDown(PointerEventData eventData) => pointerDown?.Invoke();
        public void OnPointerUp(PointerEventData eventData) => pointerUp?.Invoke();
        public void OnPointerExit(PointerEventData eventData) => pointerExit?.Invoke();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
    }
}
