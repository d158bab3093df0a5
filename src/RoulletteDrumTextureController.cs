using UnityEngine;
using System.Collections;

/// <summary>
/// Scrolls one vertical strip texture of slotImageMaxCount faces and stops on a given face.
/// </summary>
public class RoulletteDrumTextureController : MonoBehaviour {
	public GameObject stopLight;
	
	private Renderer drumRenderer;
	private int slotImageMaxCount, lastSetIndex;
	
	void Awake() {
		drumRenderer = GetComponent<Renderer>();
	}
	
	public void Initialize(int slotImageIndex, int slotImageMaxCount) {
		this.slotImageMaxCount = slotImageMaxCount;
		lastSetIndex = slotImageIndex;
		// Scale shows one face out of the strip; offset index/count selects face index.
		drumRenderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f/slotImageMaxCount));
		drumRenderer.material.SetTextureOffset("_MainTex", new Vector2(0f, (float)slotImageIndex/slotImageMaxCount));
	}
	
	public void StartRotation(int atariIndex) {
		StartCoroutine("_startRotation", atariIndex);
	}
	
	private IEnumerator _startRotation(int iAtariIndex) {
		// The loop counts from the face on screen up to 45 steps on, to a stop on the target face, so
		// every spin lasts about 45 face steps at 15 steps per second, roughly three seconds.
		float stopIndex = 45f + lastSetIndex - (45 + lastSetIndex - iAtariIndex) % slotImageMaxCount;
		float currentIndex = lastSetIndex;
		lastSetIndex = iAtariIndex;
		
		SoundManager.Instance.PlaySFX("sys_drumStart", 0f, false, false);
		while(stopIndex > currentIndex) {
			drumRenderer.material.SetTextureOffset("_MainTex", new Vector2(0f, (currentIndex % slotImageMaxCount)/slotImageMaxCount));
			
			currentIndex += Time.deltaTime * 15f;
			yield return null;
		}
		// Snaps to the exact face, since the scrolled offset ends up to one step short of it.
		drumRenderer.material.SetTextureOffset("_MainTex", new Vector2(0f, (float)iAtariIndex/slotImageMaxCount));
		SoundManager.Instance.PlaySFX("sys_drumStop", 0f, false, false);
		
		stopLight.SetActive(true);
		UIHelper.ResetForwardTweener(stopLight, true, true);
	}
}
