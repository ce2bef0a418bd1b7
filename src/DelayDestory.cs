using UnityEngine;

/// <summary>
/// Removes its object after destoryTime seconds, counted from the first frame.
/// </summary>
public class DelayDestory : MonoBehaviour
{
    public float destoryTime = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        destoryTime -= Time.deltaTime;
        if (destoryTime <= 0)
        {
            Destroy(gameObject);
        }
    }
}
