/*
 * Every frame copies only the reference's x position, keeping this object's own y and z.
 */
using UnityEngine;

public class seguir : MonoBehaviour
{
    public Transform referencia;
    void Update()
    {
        transform.position = new Vector3(referencia.position.x, transform.position.y, transform.position.z);
    }
}
