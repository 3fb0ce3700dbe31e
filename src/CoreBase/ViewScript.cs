/*
 * Controller updates reach the view by name: RegisterUpdateEvent stores a handler under its
 * method's name, and OnUpdateView finds the handler by that name and calls it. A subclass
 * overrides the virtual hooks, and each override calls its base so that the controller still
 * starts and stops.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoreBase
{
    public delegate void DlgUpdateView(params object[] param);

    /// <summary>
    /// Base of every view. It creates its controller in Awake, starts it in Start and stops it
    /// when destroyed. Update events are registered under the handler's method name, and the
    /// parameters reach the handler unchanged.
    /// </summary>
    public class ViewScript : MonoBehaviour, Interface.IView
    {
        /// <summary>
        /// Registering a second handler whose method has the same name replaces the first one.
        /// </summary>
        private readonly Dictionary<string, DlgUpdateView> updateEvents = new Dictionary<string, DlgUpdateView>();

        protected Interface.IController Controller { get; private set; }

        private void Awake()
        {
            // The controller is made before InitGameScriptInAwake, so overrides can already reach
            // it there.
            Controller = CreateController();
            InitGameScriptInAwake();
        }

        private void Start()
        {
            InitGameScriptInStart();
        }

        private void OnDestroy()
        {
            DestroyGameScript();
        }

        protected virtual Interface.IController CreateController()
        {
            return null;
        }

        protected virtual void InitGameScriptInAwake()
        {
        }

        protected virtual void InitGameScriptInStart()
        {
            // A view whose CreateController returns null skips both start and stop.
            if (Controller != null)
            {
                Controller.StartController();
            }
        }

        protected virtual void DestroyGameScript()
        {
            if (Controller != null)
            {
                Controller.StopController();
            }
        }

        protected void RegisterUpdateEvent(DlgUpdateView handler)
        {
            updateEvents[handler.Method.Name] = handler;
        }

        public void OnUpdateView(string eventName, params object[] param)
        {
            DlgUpdateView handler;
            if (updateEvents.TryGetValue(eventName, out handler))
            {
                handler(param);
            }
            else
            {
                // An unknown event is only logged, so a controller may raise events that the view
                // never registered.
                Debug.Log(GetType().Name + " has no update event " + eventName);
            }
        }
    }
}
