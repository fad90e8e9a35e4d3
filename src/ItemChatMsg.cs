/*
 * Inspector references to a chat message item's head, add and black objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemChatMsg : MonoBehaviour
{
    public GameObject head;
    public GameObject add;
    public GameObject black;
}
