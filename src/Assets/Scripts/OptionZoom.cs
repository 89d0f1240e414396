/*
 * Each Next call raises the Animator's Step integer by one, or deactivates the object instead once
 * Step is 2 or more.
 */
using UnityEngine;

public class OptionZoom : MonoBehaviour
{
    public void Next()
    {
        Animator animator = GetComponent<Animator>();
        if (animator.GetInteger("Step") >= 2)
        {
            gameObject.SetActive(false);
        }
        else
        {
            animator.SetInteger("Step", animator.GetInteger("Step") + 1);
        }
    }
}
