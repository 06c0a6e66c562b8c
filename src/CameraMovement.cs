/*
 * Moves the main camera in several ways. The scroll wheel zooms this camera and every synchronized
 * camera within set limits, and holding the right button drags the view. translateCameraTo glides
 * the camera to a point, and followObject tracks an object. Both glide modes add the same fixed
 * offset to the target and step 0.2 units per frame, and dragging is off while either mode is
 * active.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public float zoomSpeed = 3f;
    public float minimumZoomOut = 1f;
    public float maximumZoomOut = 10f;
    private float size;
    public List<Camera> synchronizedCameras;
    private Vector3 ResetCamera;
    private Vector3 Origin;
    private Vector3 Diference;
    private bool Drag = false;
    private bool cameraMoveTo;
    private bool cameraFollow = false;
    private GridObject followTarget;
    private Vector3 translatePosition;
    private float translatespeed = 0.2f;
    private static Vector3 objectToCameraVector = new Vector3(-30, 30, 30);

    private Camera camera;


    void Start()
    {
        camera = this.gameObject.GetComponent<Camera>();
        size = Camera.main.orthographicSize;
        ResetCamera = Camera.main.transform.position;
    }

    void LateUpdate()
    {
        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            // Example: size 5, zoomSpeed 3 and a scroll of 0.1 give 4.7, which is then clamped
            // between minimumZoomOut and maximumZoomOut.
            size = camera.orthographicSize - zoomSpeed * Input.GetAxis("Mouse ScrollWheel");
            camera.orthographicSize = Mathf.Clamp(size, minimumZoomOut, maximumZoomOut);

            foreach (Camera synchronizedCamera in synchronizedCameras)
            {
                synchronizedCamera.orthographicSize = Mathf.Clamp(size, minimumZoomOut, maximumZoomOut);
            }
        }


        if (Input.GetMouseButton(1) && !cameraMoveTo && !cameraFollow)
        {
            // Origin is the world point under the cursor when the drag began. Setting the position
            // to Origin minus the current cursor offset keeps that point under the cursor.
            Diference = Camera.main.ScreenToWorldPoint(Input.mousePosition) - Camera.main.transform.position;
            if (!Drag)
            {
                Drag = true;
                Origin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
        }
        else
        {
            Drag = false;
        }
        if (Drag)
        {
            Camera.main.transform.position = Origin - Diference;
        }

        if (cameraMoveTo)
        {
            Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, translatePosition, translatespeed);
            // Stops once MoveTowards lands exactly on the target, which it does when the remaining
            // distance is within one step.
            if (Camera.main.transform.position == translatePosition)
            {
                cameraMoveTo = false;
            }
        }
        if (cameraFollow)
        {
            translatePosition = followTarget.transform.position + objectToCameraVector;
            Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, translatePosition, translatespeed);

        }
    }
    public void translateCameraTo(Vector3 translatePosition)
    {
        this.translatePosition = translatePosition + objectToCameraVector;
        cameraMoveTo = true;
    }
    public void followObject(GridObject objectToFollow)
    {
        cameraMoveTo = false;
        followTarget = objectToFollow;
        cameraFollow = true;
    }
    /// <summary>
    /// The glide resumes toward the last follow point and stops there.
    /// </summary>
    public void stopFollowObject()
    {
        cameraFollow = false;
        cameraMoveTo = true;
    }

}
