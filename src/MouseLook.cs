using UnityEngine;

/*
# Mouse Look

MouseLook rotates the transform based on the mouse delta. Minimum and Maximum values can be used to constrain the possible rotation

## To make an FPS style character:
- Create a capsule.
- Add a rigid body to the capsule
- Add the MouseLook script to the capsule.
  -> Set the mouse look to use MouseX. (You want to only turn character but not tilt it)
- Add FPSWalker script to the capsule

## Make the camera a weapon:
- Make the weapon model a child of the camera
- Disable MouseLook on the Weapon
- Make MouseLook on the camera a y axis look (only rotate on Y axis)
 -> This way the weapon wont move when you look up and down
*/

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour {

	public enum RotationAxes {
		MouseXAndY = 0,
		MouseX = 1,
		MouseY = 2
	}
	
	public RotationAxes axes = RotationAxes.MouseXAndY;
	
	public float sensitivityX = 15f;
	public float sensitivityY = 15f;
	
	public float minimumX = -360f;
	public float maximumX = 360f;
	
	public float minimumY = -60f;
	public float maximumY = 60f;

	/// <summary>
	/// Pitch is accumulated here instead of read back from the transform, because Euler angles read
	/// back wrap into 0 to 360 and would break the clamp.
	/// </summary>
	float rotationY = 0f;
	
	void Update () {

		// Adding an approval on "F" key to pause .. disabling camera motion
		if(Input.GetKey(KeyCode.F)){
			// Holding F freezes all camera rotation for that frame.
			return;
		}

		if (axes == RotationAxes.MouseXAndY) {
			// Yaw is read back from the transform and is not clamped, so minimumX and maximumX
			// have no effect.
			float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;

			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);

			// Negated so moving the mouse up tilts the view up.
			transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
		} else if (axes == RotationAxes.MouseX) {
			// Rotates relative to the current orientation, so yaw accumulates without bounds.
			transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
		} else {
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);

			transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
		}
	}
	
	void Start () {
		// Make the rigid body not change rotation
		if (rigidbody)
			rigidbody.freezeRotation = true;
	}
}
