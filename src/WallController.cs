/*
 * Raises a wall 0.3543 units over one second, holds it, then lowers it, with a currentTime of -10
 * marking it idle.
 */
using UnityEngine;

public class WallController : MonoBehaviour {
	private float maxTime;
	public float currentTime = -10f;
	
	private Rigidbody rigiBody;
	Vector3 startPosition, endPosition;
	
	void Awake() {
		rigiBody = GetComponent<Rigidbody>();
		
		startPosition = transform.position;
		endPosition = startPosition + new Vector3(0f, 0.3543f, 0f);
	}
	
	public void StartWall(float time) {
		if(currentTime == -10f)
			maxTime = currentTime = time;
		else
			maxTime = currentTime = time - 1f;
	}
	
	void Update() {
		if(currentTime == -10f)
			return;
		
		// For StartWall(5), the wall rises while currentTime drops from 5 to 4, holds, and lowers
		// from 0 to -1.
		if(currentTime > maxTime - 1f)
			rigiBody.MovePosition(Vector3.Lerp(startPosition, endPosition, maxTime - currentTime));
		else if(currentTime < 0f)
			rigiBody.MovePosition(Vector3.Lerp(startPosition, endPosition, 1f + currentTime));
		
		currentTime -= Time.deltaTime;
		
		if(currentTime < -1f)
			currentTime = -10f;
	}
}
