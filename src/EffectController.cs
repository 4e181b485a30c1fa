/*
 * Starts the effect through the Animator's TO_PLAY trigger; OnFinishExplosion deactivates and
 * destroys it.
 */
using UnityEngine;

using CommonFramework;

public class EffectController : MonoBehaviour {
	public void Play() {
		GetComponent<Animator>().SetTrigger("TO_PLAY");
	}

	/// <summary>
	/// Explosion終了時点
	/// </summary>
	public void OnFinishExplosion() {
		gameObject.SetActive(false);

		Destroy(gameObject);
	}
}
