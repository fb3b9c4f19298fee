/*
 * Every frame sets each listed Animator bool parameter to a random true or false. Start falls back
 * to the Animator on the same object and removes this component if none is found. It hashes the
 * names once, skipping empty and duplicate names.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomAnimatorBoolParameter : MonoBehaviour
{
    public Animator animator;

    public List<string> Parameters = new List<string>();

    List<int> hashParameter = new List<int>();

    void Start()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        if (animator == null)
        {
            Destroy(this);
        }
        else
        {
            RestHashParameter();
        }
    }

    void RestHashParameter()
    {
        foreach (string parameter in Parameters)
        {
            if (string.IsNullOrEmpty(parameter))
            {
                continue;
            }

            int hash = Animator.StringToHash(parameter);
            if (!hashParameter.Contains(hash))
            {
                hashParameter.Add(hash);
            }
        }
    }

    void Update()
    {
        if (animator != null)
        {
            foreach (int parameter in hashParameter)
            {
                // Random.value lies between 0 and 1, so comparing it with 0.5 gives true about
                // half the time.
                animator.SetBool(parameter, UnityEngine.Random.value > 0.5f);
            }
        }
        else
        {
            // If the Animator has since been destroyed, the component removes itself.
            Destroy(this);
        }
    }
}
