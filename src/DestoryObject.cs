/*
 * Public hook that destroys its own GameObject, called on displayed warnings.
 */
using UnityEngine;

public class DestoryObject : MonoBehaviour
{
    public void destoryObject()
    {
        Destroy(gameObject);
    }
}
