using UnityEngine;

/// <summary>
/// The class has no behaviour, so adding it to an object has no effect.
/// </summary>
public class PointCollector : MonoBehaviour
{
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
