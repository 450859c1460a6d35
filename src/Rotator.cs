/*
 * Spins the object every frame, in edit mode too, by adding speed times delta time along roateAxis
 * to its local Euler angles.
 */
using UnityEngine;
using Fenvovia;

[ExecuteInEditMode]
public class Rotator : MonoBehaviour
{
    public float speed = -0.5f;
    public Vector3 roateAxis = new Vector3(0.0f, 0.0f, 1.0f);

    private void OnEnable()
    {
    }

    private void Update()
    {
        // In edit mode Chronos.deltaTime is 1, so each editor update adds a whole speed step.
        transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles + roateAxis * speed * Chronos.deltaTime);
    }
}
