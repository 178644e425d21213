using UnityEngine;

/// <summary>
/// Only holds audio source fields; Awake and Update do nothing.
/// </summary>
public class MainSound : MonoBehaviour {

		public AudioSource[] audio;
		private AudioSource audioS;
	
	
	void Awake () {
	
		
		
	}

	// Update is called once per frame
	void Update () {
		
	}
}
