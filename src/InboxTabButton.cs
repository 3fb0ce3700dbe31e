/*
 * Holds an inbox category id as an int on a tab object.
 */
using UnityEngine;
using UnityEngine.UI;

public class InboxTabButton : MonoBehaviour
{
    public int cateId;
}
