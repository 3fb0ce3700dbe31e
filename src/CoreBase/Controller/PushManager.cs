using System.Collections.Generic;

namespace CoreBase.Controller
{
    /// <summary>
    /// Routes each push to the controllers registered for its module, the first three letters
    /// of its code ("ATH0" goes to the "ATH" handlers). Each handler runs as a coroutine.
    /// </summary>
    public class PushManager
    {
        public static readonly PushManager Instance = new PushManager();

        private readonly Dictionary<string, List<BaseController>> handlers = new Dictionary<string, List<BaseController>>();

        public void RegisterPushHandler(string module, BaseController handler)
        {
            if (!handlers.ContainsKey(module))
            {
                handlers[module] = new List<BaseController>();
            }
            if (!handlers[module].Contains(handler))
            {
                handlers[module].Add(handler);
            }
        }

        public void UnRegisterPushHandler(string module, BaseController handler)
        {
            if (handlers.ContainsKey(module))
            {
                handlers[module].Remove(handler);
            }
        }

        public void HandlePush(string coderun, Dictionary<byte, object> data)
        {
            List<BaseController> list;
            if (coderun.Length < 3 || !handlers.TryGetValue(coderun.Substring(0, 3), out list))
            {
                return;
            }
            foreach (BaseController handler in list.ToArray())
            {
                MonoInstance.Instance.StartCoroutine(handler.HandlePush(coderun, data));
            }
        }
    }
}
