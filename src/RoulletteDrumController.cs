/*
 * Queues spin requests for three drums and plays them one after another in a single coroutine. A
 * non-negative request spins all three drums to that face and takes the hit branch; a negative
 * request picks random faces. A hit plays a sound, shows the line and reports the index to the
 * listener via SendMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoulletteDrumController : MonoBehaviour {
	private int maxSlotImageCount;
	public RoulletteDrumTextureController[] drumTextureConts;
	
	private Queue<int> atariQueue = new Queue<int>();
	public GameObject atariLineObject;
	public GameObject darkShadowObject;
	public GameObject eventListenerObject; 
	private string eventFireFuncName = "OnEndRoulletteDrum";
	
	public bool isRotationRoullette = false;
	
	/// <summary>
	/// initImageIndex is not used, and each drum starts on a random face. maxSlotImageCount must be
	/// positive because it later serves as a modulus.
	/// </summary>
	public void Initialize(int initImageIndex, int maxSlotImageCount) {
		this.maxSlotImageCount = maxSlotImageCount;
		for(int i=0; i<drumTextureConts.Length; i++) {
			drumTextureConts[i].Initialize(UnityEngine.Random.Range(0, maxSlotImageCount), maxSlotImageCount);
		}
	}
	
	/// <summary>
	/// The flag stops a second coroutine from starting, and requests queued during a spin are
	/// drained by the running loop.
	/// </summary>
	public void StartRotation(int atariIndex) {
		atariQueue.Enqueue(atariIndex);
		
		if(isRotationRoullette == false)
			StartCoroutine("_startRotation");
	}
	
	private IEnumerator _startRotation() {
		isRotationRoullette = true;
		darkShadowObject.SetActive(false);
		
		while(atariQueue.Count > 0) {
			int atariIndex = atariQueue.Dequeue();
			int[] atariIndexs = { atariIndex, atariIndex, atariIndex };

			if (atariIndex < 0) {
				int ran = Random.Range(0,100);
				for (int i=ran; i<ran+atariIndexs.Length; i++) {
					atariIndexs[i%atariIndexs.Length] = (Random.Range (0,999)) % maxSlotImageCount;
				}
				
				// When the average of the three faces equals the first, as with 4,4,4, one random
				// face is advanced by one with wraparound; face 9 of 10 becomes 0.
				if (((atariIndexs[0] + atariIndexs[1] + atariIndexs[2]) / (float)atariIndexs.Length) == atariIndexs[0]) {
					// Add One
					int ranIndex = Random.Range (0,999) % atariIndexs.Length;
					atariIndexs[ranIndex] = (atariIndexs[ranIndex]+1) % maxSlotImageCount;
				}
				
				Debug.Log ("Hazure "+atariIndexs[0]+" "+atariIndexs[1]+" "+atariIndexs[2]+" ");
			}


			// Drums start 0.1, 0.5 and 0.9 seconds in, and the 3.1-second wait lets the last
			// drum's spin of about three seconds end before the result is judged.
			InGameManager.instance.ThreeDelayShineLED();
			yield return new WaitForSeconds(0.1f);
			drumTextureConts[0].StartRotation(atariIndexs[0]);
			yield return new WaitForSeconds(0.4f);
			drumTextureConts[1].StartRotation(atariIndexs[1]);
			yield return new WaitForSeconds(0.4f);
			drumTextureConts[2].StartRotation(atariIndexs[2]);
			yield return new WaitForSeconds(3.1f);

			if(((atariIndexs[0] + atariIndexs[1] + atariIndexs[2]) / (float)atariIndexs.Length) == atariIndexs[0]) {
				SoundManager.Instance.PlaySFX("sys_atari", 0f, false, false);
				InGameManager.instance.AllSubRelayTweenkleShineLED(2f);
				atariLineObject.SetActive(true);
				UIHelper.ResetForwardTweener(atariLineObject, true, true);
				yield return new WaitForSeconds(3f);
				eventListenerObject.SendMessage(eventFireFuncName, atariIndex);
				yield return new WaitForSeconds(1f);
			}
			else {
				InGameManager.instance.AllTweenkleShineLED(0f);
				yield return new WaitForSeconds(0.5f);
			}
		}
		darkShadowObject.SetActive(true);

		isRotationRoullette = false;
	}
}
