using UnityEngine;

public class CameraScript : MonoBehaviour
{
    private Camera maincamera;
    // Use this for initialization
    void Start()
    {
        // This branch is empty, so Android takes the same path as other platforms.
        if (Application.platform == RuntimePlatform.Android)
        {
 
        }


    }


    // Update is called once per frame
    void Update()
    {
    }
}
