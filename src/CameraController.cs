using UnityEngine;

/// <summary>
/// Puts the 3D camera where each game step wants it.
/// </summary>
public class CameraController : MonoBehaviour
{
    public Camera controlledCamera;

    public void MoveCameraToStep(GameStep step)
    {
        controlledCamera.transform.position = step.cameraPosition;
        controlledCamera.transform.rotation = Quaternion.Euler(step.cameraRotation);
        controlledCamera.fieldOfView = step.cameraFov;
    }
}
