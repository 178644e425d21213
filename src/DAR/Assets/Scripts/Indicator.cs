/*
 * Blinks this object's renderer while the watched AI car signals a lane change toward this
 * indicator's side: ChangingLane -1 drives left indicators and 1 drives right ones.
 */
using UnityEngine;
using System.Collections;

public class Indicator : MonoBehaviour {

	public TransformCarControllerAI car;
	public bool isLeft = false;
	bool blinkMe = false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(car.ChangingLane == -1){//left
			if(isLeft == true && blinkMe == false){
				blinkMe = true;
				StartCoroutine("IndicatorBlink");
			}
		}
		else if(car.ChangingLane == 1){
			if(isLeft == false && blinkMe == false){
				blinkMe = true;
				StartCoroutine("IndicatorBlink");
			}
		}
		else{
			blinkMe = false;
		}
	}
	
	/// <summary>
	/// Flips visibility every 0.4 seconds, starting hidden, and ends hidden once Update clears
	/// blinkMe.
	/// </summary>
	public System.Collections.IEnumerator IndicatorBlink(){
		bool State = true;
		while(blinkMe == true)
		{
			State = !State;
			renderer.enabled = State;
			yield return new WaitForSeconds(0.4f);
		}
		renderer.enabled = false;
	}
}
