/*
 * Passes this object's Unity enable and disable events to two optional callbacks, so another
 * script can react when it is shown or hidden. A callback that isn't set is skipped.
 */
using System;
using UnityEngine;

namespace BrareVo.MiniPoker
{
    public class MiniPokerInGame : MonoBehaviour
    {


        public System.Action onEnableListener;
        public System.Action onDisableListener;

        private void OnEnable()
        {
            if(onEnableListener != null)
            {
                onEnableListener();
            }
        }

        private void OnDisable()
        {
            if (onDisableListener != null)
            {
                onDisableListener();
            }
        }
    }
}
