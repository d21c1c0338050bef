using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a cached GIF's frames on the RawImage beside it, each for its delay, looping.
/// </summary>
public class UniGifImage : MonoBehaviour {

	public void DisplayMyGif (MyGifManager gif) {
		StopCoroutine ("PlayGif");
		StartCoroutine ("PlayGif", gif);
	}

	IEnumerator PlayGif (MyGifManager gif) {
		RawImage rawImage = GetComponent<RawImage> ();
		for (int i = 0; gif.MyGif.Count > 0; i = (i + 1) % gif.MyGif.Count) {
			rawImage.texture = gif.MyGif [i].m_texture2d;
			yield return new WaitForSeconds (gif.MyGif [i].m_delaySec);
		}
	}
}
