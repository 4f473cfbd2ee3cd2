using UnityEngine;

/// <summary>
/// Updates neighbourhood based on current value in the controller combination
/// </summary>
public class LiveSceneHandler : MonoBehaviour {
	public GameObject[] liveCombinations;

	/// <summary>
	/// Activates one neighbourhood, then advances the stored index so the next load shows a
	/// different one; the index must stay within liveCombinations.
	/// </summary>
	void Start () {
		int currentIndex = Controller.GetCombinationValue();
		liveCombinations[currentIndex].SetActive(true);
		Controller.UpdateCombinationValue();
	}
}
