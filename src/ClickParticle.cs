using UnityEngine;

public class ClickParticle : MonoBehaviour
{
    public GameObject ClickParticlePrefeb;

    public bool needShow;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Spawns one particle per left-click or tap press, only while needShow is set.
        if (needShow)
        {
            if (Input.GetMouseButtonDown(0))
            {
                var newParticle = Instantiate(ClickParticlePrefeb);
                var clickPos = Input.mousePosition;
                // ScreenToWorldPoint needs a depth. Using 10 puts the point ten units in front of
                // the camera, and z is then flattened to 0 so the particle sits on the 2D plane.
                clickPos.z = 10;
                var worldPos = CreateHomeScence.Instance.MainCamera.ScreenToWorldPoint(clickPos);
                worldPos.z = 0;
                newParticle.transform.position = worldPos;
            }
        }


    }
}
