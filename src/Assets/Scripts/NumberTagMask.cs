/*
 * Hides the first two child objects of a 2D collider while it stays inside this trigger and shows
 * them again when it leaves.
 */
using UnityEngine;

public class NumberTagMask : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        collision.transform.GetChild(0).gameObject.SetActive(false);
        collision.transform.GetChild(1).gameObject.SetActive(false);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        collision.transform.GetChild(0).gameObject.SetActive(true);
        collision.transform.GetChild(1).gameObject.SetActive(true);
    }
}
