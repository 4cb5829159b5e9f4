/*
 * A level-select button that finds its Text and three "Star n" children by name in Awake, shows
 * the level number and earned stars, and starts that level when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButtonController : MonoBehaviour {
	private int level;

	private Text text;
	private GameObject[] stars = new GameObject[3];

	// Use this for initialization
	void Awake () {
		text = transform.Find ("Text").gameObject.GetComponent<Text> ();

		for (int i = 0; i < stars.Length; i++) {
			stars [i] = transform.Find ("Star " + (i + 1)).gameObject;
			stars [i].SetActive (false);
		}
	}
	
	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// star must be from 0 to 3, because stars has three entries.
	/// </summary>
	public void Init(int level, int star) {
		this.level = level;
		text.text = level.ToString ();
		for(int i = 0; i < star; i++) {
			stars [i].SetActive (true);
		}
	}

	public void SelectLevel(){
		SoundController.instance.PlayButtonHit ();
		ButtonController.instance.ShowLoadPanel ();
        MainController.instance.GoGame(level);
    }
}
