using System.Collections;
using System.Collections.Generic;

namespace Listener
{
    public delegate IEnumerator DataHandler(string CodeRun, Dictionary<byte, object> Data);

    /// <summary>
    /// Waits for the reply to one operation; the network layer runs its handler as a coroutine.
    /// </summary>
    public class DataListener
    {
        public readonly DataHandler Handler;

        public DataListener(DataHandler handler)
        {
            Handler = handler;
        }
    }
}
