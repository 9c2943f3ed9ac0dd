/*
 * Switches a level-select button between three looks, "Soon", "Unlocked" and "Locked", by
 * activating the matching child object and hiding the other two. Each state also sets whether the
 * button can be clicked. The unlocked state shows earned stars, and the locked state shows the
 * stars still needed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelButtonController : MonoBehaviour {
	[SerializeField]
	private Sprite fullStar, emptyStar;
	[SerializeField]
	private Text _numberText;

	public void SetSoon() {
		GetComponent<Button>().interactable = false;

		GameObject locked = transform.Find("Locked").gameObject;
		locked.SetActive(false);

		GameObject soon = transform.Find("Soon").gameObject;
		soon.SetActive(true);

		GameObject unlocked = transform.Find("Unlocked").gameObject;
		unlocked.SetActive(false);
	}

	public void Unlock(int number, int starsCount) {
		GetComponent<Button>().interactable = true;

		SetNumber(number);
		_numberText.text = number.ToString();

		GameObject locked = transform.Find("Locked").gameObject;
		locked.SetActive(false);

		GameObject soon = transform.Find("Soon").gameObject;
		soon.SetActive(false);

		GameObject unlocked = transform.Find("Unlocked").gameObject;
		unlocked.SetActive(true);

		// Fills star icons 1–3 by earned count: 2 stars gives two full icons and one empty. Counts
		// above 3 show all full, and counts of 0 or less show all empty.
		for (int i = 1; i <= 3; i++) {
			Image starIcon = unlocked.transform.Find("StarIcon" + i).GetComponent<Image>();

			if (i <= starsCount) {
				starIcon.sprite = fullStar;
			} else {
				starIcon.sprite = emptyStar;
			}
		}
	}

	public void Lock(int number, int starsNeeded) {
		GetComponent<Button>().interactable = false;

		SetNumber(number);

		GameObject locked = transform.Find("Locked").gameObject;
		locked.SetActive(true);

		GameObject soon = transform.Find("Soon").gameObject;
		soon.SetActive(false);

		GameObject unlocked = transform.Find("Unlocked").gameObject;
		unlocked.SetActive(false);

		// A requirement of 0 hides both the count text and the star icon, leaving only the lock.
		if (starsNeeded != 0) {
			locked.transform.Find("Text").gameObject.SetActive(true);
			locked.transform.Find("LockedStarIcon").gameObject.SetActive(true);
			locked.transform.Find("Text").GetComponent<Text>().text = starsNeeded.ToString();
		}
		else {
			locked.transform.Find("Text").gameObject.SetActive(false);
			locked.transform.Find("LockedStarIcon").gameObject.SetActive(false);
		}
	}

	private void SetNumber(int number) { _numberText.text = number.ToString(); }

	public void UpdateColor(bool isRed) {
		Image image = GetComponent<Image>();
		if (isRed) {
			image.color = new Color(0.918f, 0.325f, 0.325f);
		}
		else {
			image.color = new Color(0.27f, 0.79f, 0.84f);
		}
	}
}
