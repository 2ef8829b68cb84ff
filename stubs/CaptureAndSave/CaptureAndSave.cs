// Stand-in for the "Capture and Save" asset component (global namespace, as the asset ships it), written for
// this project: the game only finds it on the object tagged "CaptureAndSave" (CameraCaptureController); the
// capture itself is done by the game's own code, so the component carries nothing.
using UnityEngine;

public class CaptureAndSave : MonoBehaviour
{
}
