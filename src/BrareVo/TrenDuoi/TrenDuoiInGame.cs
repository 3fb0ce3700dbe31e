/*
 * Relays the object's Unity enable and disable events to two optional callbacks; nothing is called
 * while a callback is unset.
 */
using System;
using UnityEngine;

namespace BrareVo.TrenDuoi
{
    public class TrenDuoiInGame : MonoBehaviour
    {
        public Action onEnableListener;
        public Action onDisableListener;

        void OnEnable()
        {
            if (onEnableListener != null)
            {
                onEnableListener();
            }
        }

        void OnDisable()
        {
            if (onDisableListener != null)
            {
                onDisableListener();
            }
        }
    }
}
