/*
 * A MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class FurniturePlacement : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
        
    }

}
