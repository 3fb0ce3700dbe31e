/*
 * Gives each controller a table of UI event handlers keyed by name, and a start/stop pair that
 * registers and unregisters its push handlers. The view calls OnHandleUIEvent with a handler's
 * method name. Subclasses fill the table in StartController and override the push and message
 * hooks, which do nothing here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CoreBase.Controller
{
    public delegate void DlgHandleUIEvent(params object[] param);

    /// <summary>
    /// Common base of the screen, popup and UI controllers. UI events are registered under the
    /// handler's method name; push handlers are registered while the controller runs.
    /// </summary>
    public abstract class BaseController : Interface.IController, Broadcast.Messenger
    {
        private readonly Dictionary<string, DlgHandleUIEvent> eventHandlers = new Dictionary<string, DlgHandleUIEvent>();

        protected Interface.IView View { get; private set; }

        protected BaseController(Interface.IView view)
        {
            View = view;
        }

        public virtual void StartController()
        {
            RegisterPushHandlers();
        }

        public virtual void StopController()
        {
            UnregisterPushHandlers();
        }

        protected void RegisterEventHandler(DlgHandleUIEvent handler)
        {
            // Keyed by the method name, so registering a second handler with the same name
            // replaces the first.
            eventHandlers[handler.Method.Name] = handler;
        }

        public void OnHandleUIEvent(string handlerName, params object[] param)
        {
            DlgHandleUIEvent handler;
            if (eventHandlers.TryGetValue(handlerName, out handler))
            {
                handler(param);
            }
            else
            {
                // An unknown name is only logged, so a misspelt event name has no other effect.
                Debug.Log(GetType().Name + " has no handler " + handlerName);
            }
        }

        protected virtual void RegisterPushHandlers()
        {
        }

        public virtual void UnregisterPushHandlers()
        {
        }

        public virtual void HandleMessage(Broadcast.MessageCode Code, Broadcast.MessageType Type, object Msg)
        {
        }

        public virtual IEnumerator HandlePush(string coderun, Dictionary<byte, object> data)
        {
            yield break;
        }
    }
}
