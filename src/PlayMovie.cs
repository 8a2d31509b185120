/*
 * Loads the game scene at start and shows the loading object while it loads.
 */
using UnityEngine;
using System.Collections;

public class PlayMovie: MonoBehaviour {
    public GameObject loading;

	// Use this for initialization
	IEnumerator Start () {
        Application.LoadLevel("GameScene");
        loading.SetActive(true);
        yield return null;
	}
}
