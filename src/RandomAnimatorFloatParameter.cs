/*
 * Every frame writes a fresh random value between 0 and 1 into each listed Animator float
 * parameter. It uses hashes computed once in Start. Without an Animator on the field or on the
 * same object, the component removes itself.
 */
using UnityEngine;

public class RandomAnimatorFloatParameter : MonoBehaviour
{
    public Animator animator;

    public string[] Parameters = new string[0];

    int[] hashParameter = new int[0];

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
        // Empty and duplicate names are kept, so hashParameter stays index-aligned with
        // Parameters, which Update indexes by the same i.
        hashParameter = new int[Parameters.Length];
        for (int i = 0; i < Parameters.Length; i++)
        {
            hashParameter[i] = Animator.StringToHash(Parameters[i]);
        }
    }

    void Update()
    {
        if (animator != null)
        {
            for (int i = 0; i < Parameters.Length; i++)
            {
                animator.SetFloat(hashParameter[i], UnityEngine.Random.value);
            }
        }
        else
        {
            Destroy(this);
        }
    }
}
