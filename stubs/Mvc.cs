// Stand-in for thelab.mvc, the MVC framework of the level game: an application hands each event to its
// enabled controllers.
using UnityEngine;

namespace thelab.mvc
{
    public class BaseApplication : MonoBehaviour
    {
        public void Notify(string p_event, Object p_target, params object[] p_data)
        {
            foreach (var c in FindObjectsOfType<Controller>())
            {
                if (c.enabled) c.OnNotification(p_event, p_target, p_data);
            }
        }
    }

    public class Controller : MonoBehaviour
    {
        public virtual void OnNotification(string p_event, Object p_target, params object[] p_data) { }
    }

    public class Controller<T> : Controller where T : BaseApplication
    {
        T _app;

        public T app { get { return _app == null ? (_app = FindObjectOfType<T>()) : _app; } }
    }
}
