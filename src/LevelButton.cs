/*
 * Shows a level's number and either its star rating or, when the level is locked, a lock icon with
 * the stars hidden.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {
	public UISprite[] starSprites;

	public UISprite lockSprite;
	public UILabel numberLabel;

	void Start () {}

	public void Init (int levelNumber, bool isUnlocked, int stars) {
		numberLabel.text = levelNumber.ToString();

		lockSprite.gameObject.SetActive(!isUnlocked);

		if (isUnlocked) {
			for (int i = 0; i < starSprites.Length; i++) {
				string spriteName = starSprites[i].spriteName;
				
				// Stars past the count get the _Background sprite variant, and stars within the
				// count keep their current name; example: with 2 stars, only the third of three
				// sprites changes.
				if (i + 1 > stars) {
					if (!spriteName.Contains("Background")) {
						spriteName += "_Background";
					}
				} 
				
				starSprites[i].spriteName = spriteName;
			}
		} else {
			for (int i = 0; i < starSprites.Length; i++) {
				starSprites[i].gameObject.SetActive(false);
			}
		}
	}
}
