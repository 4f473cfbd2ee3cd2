/*
 * Counts a UISlider down in real time: Init sets the full value, the owner calls UpdateSlider each
 * frame, and SliderEmpty fires once when the value reaches zero.
 */
using UnityEngine;

public class KTSlider : MonoBehaviour {
	public delegate void KTSliderDelegate ();
	public event KTSliderDelegate SliderEmpty;

	private UISlider slider;
	private bool canUpdateSlider;
	private float maxValue;
	private float changingVal;

	void Start () {
		AssignSlider();
	}

	private void AssignSlider ()
	{
		if (slider == null) {
			slider = gameObject.GetComponent<UISlider>();
		}
	}

	public void Init (float val) {
		maxValue = val;
		changingVal = val;

		if (slider == null) {
			slider = gameObject.GetComponent<UISlider>();
		}

		canUpdateSlider = true;
	}

	public void UpdateSlider () {
		if (canUpdateSlider) {
			changingVal -= Time.deltaTime;
			
			// Example: after Init(10) and 4 seconds, the fill is 0.6.
			slider.value = changingVal / maxValue;

			if (changingVal <= 0f) {
				canUpdateSlider = false;
				
				if (SliderEmpty != null) {
					SliderEmpty();
				}
			}
		}
	}

	public void SetValue (int curValue, int maxValue)
	{
		AssignSlider();
		
		// The cast avoids integer division, so 3 of 10 gives 0.3 rather than 0.
		slider.value = (float)curValue / maxValue;
	}
	
	public void UpdateSliderValue (float val)
	{
		// Only shortens the countdown; SliderEmpty still fires from the next UpdateSlider call.
		changingVal -= val;
		
		if (changingVal < 0f) {
			changingVal = 0f;
		}
	}
}
