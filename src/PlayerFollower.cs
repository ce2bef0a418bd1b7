using UnityEngine;

/// <summary>
/// Keeps the offset to the player it had at start, moving with the player.
/// </summary>
public class PlayerFollower : MonoBehaviour
{
    public GameObject player;
    Vector3 offset = Vector3.zero;

    // Start is called before the first frame update
    void Start()
    {
        offset = transform.position - player.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = player.transform.position + offset;
    }
}
