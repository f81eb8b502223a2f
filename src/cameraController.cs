/*
 * Moves the camera rig from keyboard and mouse each frame. C swaps between its two child cameras
 * and shifts the rig along its forward axis. W/S and A/D move it at cameraSpeed units per second,
 * and holding the middle mouse button turns it about world up.
 */
using UnityEngine;
using Mirror;

public class cameraController : MonoBehaviour
{
    public GameObject grid;
    bool cameraMode = true; //true for main, false for background//
    float cameraSpeed = 5f;

    float cameraChangeDistance = 7f;

    Vector3 orthoPos;
    Vector3 topPos;

    Vector3 camRot;


    void Start()
    {
        topPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if(NetworkClient.localPlayer != null && grid == null)
        {
            grid = NetworkClient.localPlayer.gameObject;
        }

        if(Input.GetKeyDown("c"))
        {
            // Starting from true, the first C press gives false, enables child 1 and moves forward
            // 7 units; the next press moves back 7, so a pair of presses returns to the start if
            // the camera was not moved or turned in between.
            cameraMode =! cameraMode;

            if(cameraMode == true)
            {
                transform.GetChild(1).gameObject.SetActive(false);
                transform.GetChild(0).gameObject.SetActive(true);

                transform.position -= transform.forward * cameraChangeDistance;

            }
            else
            {
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.SetActive(true);

                transform.position += transform.forward * cameraChangeDistance;
            }
            
        }
        // W wins over S and A over D when both are held, because each pair is an if/else.
        if(Input.GetKey("w"))
        {
            transform.position += transform.forward * cameraSpeed * Time.deltaTime;
        }
        else if(Input.GetKey("s"))
        {
           
            transform.position += transform.forward * -cameraSpeed * Time.deltaTime;
        }
        
        if(Input.GetKey("a"))
        {
            transform.position += transform.right * -cameraSpeed * Time.deltaTime;
        }
        else if(Input.GetKey("d"))
        {
            transform.position += transform.right * cameraSpeed * Time.deltaTime;
        }
        
        if(Input.GetMouseButtonDown(2))
        {
            camRot = Input.mousePosition;
        }

        if(Input.GetMouseButton(2))
        {
            Vector3 mousePos = Input.mousePosition;
            // Compares against where the press began rather than last frame, so the camera keeps
            // turning 1 degree per frame while the cursor stays right or left of that point; the
            // rate is not scaled by deltaTime.
            if(camRot.x < mousePos.x)
            {
                transform.Rotate(Vector3.up,1);
            }
            else if(camRot.x > mousePos.x)
            {
                transform.Rotate(Vector3.up,-1);
            }
        }
    }
}
