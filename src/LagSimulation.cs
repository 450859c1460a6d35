/*
 * Adds per-frame load by casting iterations 2D rays and discarding the results.
 */
using UnityEngine;

public class LagSimulation : MonoBehaviour
{
    public int iterations = 10000;

    void Update()
    {
        for (int i = 0; i < iterations; i++)
            Physics2D.RaycastAll(Vector2.zero, Vector2.right);
    }
}
