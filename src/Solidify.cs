/*
 * Makes a body dynamic on Start, then after delay seconds turns it static and makes its collider a
 * trigger.
 */
using System.Collections;
using UnityEngine;

public class Solidify : MonoBehaviour
{
    [SerializeField] private float delay = 1.5f;

    [SerializeField] private new Collider2D collider;
    [SerializeField] private Rigidbody2D rb;

    private void Start()
    {
        StartCoroutine(SolidifyTimer());
    }

    private IEnumerator SolidifyTimer()
    {
        // Dynamic only for the delay window; afterwards the body stops moving and the collider
        // stops blocking.
        rb.bodyType = RigidbodyType2D.Dynamic;

        yield return new WaitForSeconds(delay);

        rb.bodyType = RigidbodyType2D.Static;
        collider.isTrigger = true;
    }
}
