/*
 * Builds a level at runtime from the map XML that MainController chose (map, tileset, property and
 * data elements), placing one prefab per tile, and then runs the play session: score, coins, life
 * bar, camera follow, pause, buying back health, and the game-over and level-complete screens.
 * LoadLevel maps each tileset's firstgid to a prefab and keeps every spawned object in
 * listObjects, so ClearObjects can remove them on replay. The isGameOver flag is set by game over,
 * win, pause and the health box, and it stops monsters from moving. The result coroutines count
 * the totals up on screen and then save the coins through MainController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

	public Camera mainCamera;
	/// <summary>
	/// Clamp bounds for the camera centre in LateUpdate. Start recomputes cameraMinX and LoadLevel
	/// recomputes cameraMaxX and cameraMaxY, so only cameraMinY keeps its Inspector value.
	/// </summary>
	public float cameraMinY;
	public float cameraMaxY;
	public float cameraMinX;
	public float cameraMaxX;
	public GameObject background;
	private GameObject playerGame;
	private PlayerController playerController;
	/// <summary>
	/// Indexed by the integer value of the map's Background property.
	/// </summary>
	public Sprite[] backgroundAssets;

	public GameObject scoreStats;
	public Text coinText;
	public Text scoreText;
	public Image lifeStatus;
	public GameObject btResetHealth;

	public GameObject levelCompleteBox;
	public GameObject gameOverBox;
	public Text overCoinText;
	public Text overScoreText;
	public Text completeCoinText;
	public Text completeScoreText;
	/// <summary>
	/// LevelComplete turns on entries 0 to star-1, so this needs at least three entries for a
	/// three-star result.
	/// </summary>
	public GameObject[] completeStar;
	public GameObject nextLevelButton;
	public GameObject imageBonusCoin;

	public GameObject panelControl;
	public GameObject resetHealthBox;
	public Text coinValueHealth;
	public Text coinResetPrice;
	public Text resetBoxMessage;
	public GameObject pauseBox;

	public PanelLoadingController panelLoading;

	/// <summary>
	/// Set by ShowResetHealthBox from the saved coin total and read by BuyHealth.
	/// </summary>
	private bool canRestoreHealth;

	/// <summary>
	/// Deducted from the saved coin total, not from the coins collected in this run.
	/// </summary>
	public int resetHealthPrice = 50;

	// Assets
	public GameObject player;
	public GameObject ground;
	public GameObject groundOn;
	public GameObject water;
	public GameObject coin;
	public GameObject spike;
	public GameObject landMonster;
	public GameObject zombie;
	public GameObject bush;
	public GameObject signArrow;
	public GameObject box;
	public GameObject skull;
	public GameObject dragon;
	public GameObject flower;
	public GameObject board;
	public GameObject hideWall;
    public GameObject mushroom;
    public GameObject coinBox;
	public RuntimeAnimatorController playerAnimator1;
	public RuntimeAnimatorController playerAnimator2;
	public RuntimeAnimatorController playerAnimator3;

	/// <summary>
	/// Also true while paused or while the health box is open, so it means "play is frozen", not
	/// only "lost".
	/// </summary>
	[HideInInspector] public bool isGameOver = false;

	/// <summary>
	/// Count of Coin-tagged objects spawned by LoadLevel, used as the denominator of the star
	/// rating.
	/// </summary>
	private int totalCoin;

	private int scoreValue;
	private int coinValue;

	/// <summary>
	/// Runs from 3 down to 0. Each hit sets the life bar width to life * 30, and a full reset sets
	/// it to 110.
	/// </summary>
	private int life;

	private int mapWidth;
	private int mapHeight;
	/// <summary>
	/// Tile size from the map attributes divided by 100, used as the world spacing between tiles.
	/// </summary>
	private float tileWidth;
	private float tileHeight;

	/// <summary>
	/// Every object instantiated from the map, so that ClearObjects can destroy them all before a
	/// reload.
	/// </summary>
	private ArrayList listObjects;

	/// <summary>
	/// Half the background's height, computed once in Start and reused as its fixed y position each
	/// frame.
	/// </summary>
	private float posBackgroundY;

    private IAdsense ads;

    /// <summary>
    /// Singleton Pattern
    /// </summary>
    public static GameController instance = null;
    /// <summary>
    /// The first instance becomes GameController.instance and any later duplicate destroys its own
    /// GameObject.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        ads = AdmobAdsense.GetInstance();
    }
    

    // Use this for initialization
    void Start () {
		panelLoading.ShowLoadPanel();
		float screenX, orthographicSize;
		float aspectRatio;
		
		orthographicSize = mainCamera.orthographicSize;
		aspectRatio = mainCamera.aspect;
		
		// The full visible width is 2 * orthographicSize * aspect. For example, size 5 and aspect
		// 1.6 give a width of 16, so cameraMinX is 7.7 and the left screen edge stays just short
		// of x = 0.
		screenX = orthographicSize * 2.0f * aspectRatio;
		cameraMinX = screenX / 2.0f - 0.3f;

		posBackgroundY = background.GetComponent<Renderer>().bounds.size.y / 2;

		LoadLevel();
	}

	public void ReplayGame()
	{
		SoundController.instance.PlayButtonHit();
		LoadLevel();
	}

	public void BackToMain()
	{
		SoundController.instance.PlayButtonHit();
		ClearObjects();
		panelLoading.ShowLoading();
		SceneManager.LoadScene("Main");
	}

	public void NextLevel()
	{
		SoundController.instance.PlayButtonHit();
		MainController.instance.GoNextLevel();
	}

	/// <summary>
	/// Always leaves listObjects as a fresh empty list, even on the first call when it is null,
	/// because LoadLevel adds to it right after.
	/// </summary>
	private void ClearObjects() {
		int count = 0;
		if (listObjects != null && listObjects.Count > 0) {
			foreach (GameObject tmp in listObjects)
			{
				Destroy(tmp);
				count++;
			}
			listObjects.Clear();
		}
		Debug.Log("Destroy " + count);
		listObjects = new ArrayList();
	}

	/// <summary>
	/// Needs MainController.instance.levelChoose to be set, and the map must contain a Player tile,
	/// because playerController is used at the end to set the movement bounds.
	/// </summary>
	public void LoadLevel() {
		ads.HideBanner ();

		TextAsset levelAsset = MainController.instance.levelChoose;
		isGameOver = false;

		panelLoading.ShowLoading ();

		// The last run's result box may still be counting; its counts and banking would read this run.
		StopAllCoroutines ();
		ClearObjects ();

		levelCompleteBox.SetActive (false);
		scoreStats.SetActive (true);
		gameOverBox.SetActive (false);
		resetHealthBox.SetActive(false);
		pauseBox.SetActive (false);
		panelControl.SetActive (true);

		scoreValue = 0;
		scoreText.text = scoreValue.ToString ();
		coinValue = 0;
		coinText.text = coinValue.ToString ();
		totalCoin = 0;

		life = 3;
		// 110 is the width of the full life bar.
		lifeStatus.rectTransform.sizeDelta = new Vector2(110, 17);
		btResetHealth.SetActive (false);

		Dictionary<int, GameObject> assets = new Dictionary<int, GameObject>();

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(levelAsset.text);

		XmlNodeList mapNodes = xmlDoc.GetElementsByTagName ("map");
		// Only the first map element is read.
		mapWidth = int.Parse(mapNodes[0].Attributes["width"].Value);
		mapHeight = int.Parse(mapNodes[0].Attributes["height"].Value);
		tileWidth = float.Parse(mapNodes[0].Attributes["tilewidth"].Value)/100;
		tileHeight = float.Parse(mapNodes[0].Attributes["tileheight"].Value)/100;
		
		mapNodes = xmlDoc.GetElementsByTagName ("tileset");

		// Only firstgid is stored, so each tileset stands for one prefab. A gid with no matching
		// key makes assets[index] throw, a repeated firstgid makes Add throw, and tileset names
		// not listed are skipped.
		foreach (XmlNode node in mapNodes)
		{
			int firstGid = int.Parse (node.Attributes["firstgid"].Value);
			string name = node.Attributes["name"].Value;
			GameObject asset = null;

			switch (name) {
			case "Ground": asset = ground; break;
			case "GroundOn": asset = groundOn; break;
			case "Water": asset = water; break;
			case "Coin": asset = coin; break;
			case "Spike": asset = spike; break;
			case "LandMonster": asset = landMonster; break;
			case "Player": asset = player; break;
			case "Zombie": asset = zombie; break;
			case "Bush": asset = bush; break;
			case "SignArrow": asset = signArrow; break;
			case "Box": asset = box; break;
			case "Skull": asset = skull; break;
			case "Dragon": asset = dragon; break;
			case "Flower": asset = flower; break;
			case "Board": asset = board; break;
			case "HideWall": asset = hideWall; break;
			case "Mushroom": asset = mushroom; break;
			case "CoinBox": asset = coinBox; break;
			}
			if (asset != null) {
				assets.Add(firstGid, asset);
			}
		}

		int backgroundIndex = 0;
		mapNodes = xmlDoc.GetElementsByTagName ("property");
		// Only the first property element is checked, and only if it is named Background.
		if (mapNodes.Count > 0 && mapNodes[0].Attributes["name"].Value.Equals("Background")) {
			backgroundIndex = int.Parse(mapNodes[0].Attributes["value"].Value);
			background.GetComponent<SpriteRenderer> ().sprite = backgroundAssets [backgroundIndex];
		}

		mapNodes = xmlDoc.GetElementsByTagName ("data");

		string innerText = mapNodes [0].InnerText;
		string[] contents = innerText.Split('\n');

		for (int i = contents.Length - 1; i >= 0 ; i--) {
			if (string.IsNullOrEmpty(contents[i].Trim()))
				continue;

			string[] tiles = contents[i].Trim().Split(',');
			for (int j = 0; j < tiles.Length; j++) {
				// A trailing comma produces an empty entry, which is skipped.
				if (string.IsNullOrEmpty(tiles[j]))
					continue;
				int index = int.Parse(tiles[j]);
				// Gid 0 marks an empty cell.
				if (index == 0)
					continue;
				GameObject asset = assets[index]; 

				float posX = tileWidth * j;
				float posY = tileHeight * (mapHeight - i);

				GameObject tmp = (GameObject)Instantiate (asset, new Vector3 (posX, posY, 0), Quaternion.identity);
				listObjects.Add(tmp);

				if (tmp.CompareTag("Player")) {
					playerController = tmp.GetComponent<PlayerController>();
					playerGame = tmp;
					// The saved player selection, from 1 to 3, picks the animator. Any other value
					// indexes outside the array.
					tmp.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController[] { playerAnimator1, playerAnimator2, playerAnimator3 } [GamePrefs.GetSelectPlayer() - 1];
				} else if (tmp.CompareTag("Coin")) {
					totalCoin++;
				}
			}
		}

		// Right camera bound: the centre of the last column minus half the view. For example,
		// mapWidth 100, tile 0.64 and cameraMinX 7.7 give 63.36 - 7.7 - 0.05 = 55.61. The top
		// bound subtracts half the view height and half a tile width.
		cameraMaxX = tileWidth * (mapWidth-1) - cameraMinX - 0.05f;
		cameraMaxY = tileHeight * mapHeight - mainCamera.orthographicSize - tileWidth/2;
		playerController.maxX = tileWidth * mapWidth;
		playerController.minX = tileWidth / 2.0f;

		panelLoading.HideLoading ();
	}


	public void AddCoin() {
		coinValue++;
		coinText.text = coinValue.ToString ();
	}

	public void AddScore() {
		scoreValue += 10;
		scoreText.text = scoreValue.ToString ();
	}

	/// <summary>
	/// Ignored while the player is flashing. Otherwise one life is lost, so from 3 lives the bar
	/// drops to 60. At zero the game ends, and above zero the buy-health button appears.
	/// </summary>
	public void HitPlayer() {
		if (!playerController.isFlash) {
			life--;
			lifeStatus.rectTransform.sizeDelta = new Vector2 (life * 30, 17);
			if (life <= 0) {
				GameOver ();
			} else {
				playerController.PlayerHit ();
				btResetHealth.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Setting isGameOver freezes monsters and makes later Win and PauseGame calls do nothing.
	/// </summary>
	public void GameOver() {
		ads.ShowBanner ();
		playerController.Die();
		isGameOver = true;
		StartCoroutine(GameOverShow());
	}

	/// <summary>
	/// The pause is taken whenever coinTmp is a multiple of 5. Once the coins finish, that stays
	/// the same: with coinValue 0 every score step pauses, but with coinValue 3 the remaining score
	/// finishes in one frame.
	/// </summary>
	IEnumerator GameOverShow() {
		yield return new WaitForSeconds(0.3f);

		SoundController.instance.PlayGameOver ();

		scoreStats.SetActive (false);
		gameOverBox.SetActive(true);

		yield return new WaitForSeconds(0.8f);

		int coinTmp = 0;
		int scoreTmp = 0;

		overCoinText.text = coinTmp.ToString ();
		overScoreText.text = scoreTmp.ToString ();

		while(coinTmp < coinValue || scoreTmp < scoreValue) {
			if (coinTmp < coinValue) {
				coinTmp++;
			}
			if (scoreTmp < scoreValue) {
				scoreTmp++;
			}
			if (coinTmp % 5 == 0) {
				yield return new WaitForSeconds(0.01f);
			}
			overCoinText.text = coinTmp.ToString ();
			overScoreText.text = scoreTmp.ToString ();
		}

		// Only the collected coins are saved. A lost run gives no bonus and no stars.
		MainController.instance.AddCoin (coinValue);
	
		ads.ShowInterstitialAds();
	}

	/// <summary>
	/// The isGameOver guard ignores a second touch of the goal, a win after death, and a win while
	/// paused.
	/// </summary>
	public void Win()
	{
		if(!isGameOver) {
			ads.ShowBanner ();

			SoundController.instance.PlayLevelComplete ();

			isGameOver = true;
			scoreStats.SetActive (false);

			playerController.MoveStop ();

			imageBonusCoin.SetActive (false);

			if (MainController.instance.HasNextLevel ()) {
				nextLevelButton.SetActive (true);
			} else {
				nextLevelButton.SetActive (false);
			}
			StartCoroutine (LevelComplete ());
		}
	}

	IEnumerator LevelComplete() {
		for(int i = 0; i < completeStar.Length; i++) {
			completeStar[i].SetActive(false);
		}

		levelCompleteBox.SetActive (true);

		yield return new WaitForSeconds(1f);

		int coinTmp = 0;
		int scoreTmp = 0;

		completeCoinText.text = coinTmp.ToString ();
		completeScoreText.text = scoreTmp.ToString ();

		// Taken from the score before the count-up. AddScore gives 10 points, so for example a
		// score of 120 gives 2 bonus coins.
		int bonusCoin = scoreValue / 50;

		while(coinTmp < coinValue || scoreTmp < scoreValue) {
			if (coinTmp < coinValue) {
				coinTmp++;
			}
			if (scoreTmp < scoreValue) {
				scoreTmp++;
			}
			if (coinTmp % 5 == 0) {
				yield return new WaitForSeconds(0.01f);
			}
			completeCoinText.text = coinTmp.ToString ();
			completeScoreText.text = scoreTmp.ToString ();
		}

		if (bonusCoin > 0) {
			yield return new WaitForSeconds (0.5f);
			imageBonusCoin.SetActive(true);
			// The score label is cleared and reused to show the bonus amount.
			completeScoreText.text = string.Empty;
			yield return new WaitForSeconds (0.25f);
			completeScoreText.text = bonusCoin.ToString ();
			// The bonus is added before the rating, so bonus coins raise the collected ratio and
			// it can go above 1.
			coinValue += bonusCoin;
		}

		yield return new WaitForSeconds(0.4f);

		int star = 1;
		// For example, with 20 coins on the map: 11 gives 0.55 and 1 star, 12 gives 0.6 and 2
		// stars, and 19 gives 0.95 and 3 stars. If the map has no coins, the float division gives
		// Infinity or NaN, and both fall to the 3-star branch.
		float rate = (float)coinValue / totalCoin;
		if (rate <= 0.55f) {
			star = 1;
		} else if (rate < 0.95f) {
			star = 2;
		} else {
			star = 3;
		}

		// MainController only stores this if it beats the saved best.
		MainController.instance.SaveLevelStars (star);

		MainController.instance.AddCoin (coinValue);

		// Stars are shown one at a time, 0.6 seconds apart, each with a sound.
		for(int i = 0; i < star; i++) {
			SoundController.instance.PlayStarHit ();
			completeStar[i].SetActive(true);
			yield return new WaitForSeconds(0.6f);
		}

		ads.ShowInterstitialAds();
	}

	/// <summary>
	/// Runs after movement in the frame. The camera follows the player inside the clamp bounds, and
	/// the background follows the camera on x only.
	/// </summary>
	void LateUpdate(){
		if (playerGame != null) {
			mainCamera.transform.position = new Vector3 (Mathf.Clamp (playerGame.transform.position.x, cameraMinX, cameraMaxX),
				Mathf.Clamp (playerGame.transform.position.y, cameraMinY, cameraMaxY),
				mainCamera.transform.position.z);

			background.transform.position = new Vector3 (mainCamera.transform.position.x,
				posBackgroundY, 
				background.transform.position.z);
		}
	}

	// Update is called once per frame
	void Update () {
		// Check back
		if (Input.GetKeyDown (KeyCode.Escape)) {
			PauseGame();
		}
	}

	/// <summary>
	/// Reuses isGameOver to freeze play, so it does nothing once a result screen has started.
	/// </summary>
	public void PauseGame()
	{
		if (!isGameOver) {
			ads.ShowBanner ();
			panelControl.SetActive (false);
			isGameOver = true;			
			pauseBox.SetActive (true);
		}
	}

	/// <summary>
	/// Clears isGameOver without checking why it was set.
	/// </summary>
	public void ResumeGame()
	{
		ads.HideBanner ();
		SoundController.instance.PlayButtonHit ();
		panelControl.SetActive (true);
		isGameOver = false;
		pauseBox.SetActive (false);
	}
		
	/// <summary>
	/// Freezes play and decides from the saved coin total whether BuyHealth may charge.
	/// </summary>
	public void ShowResetHealthBox()
	{
		ads.ShowBanner ();
		isGameOver = true;
		panelControl.SetActive (false);

		int coin = MainController.instance.GetCoin ();

		if (coin < resetHealthPrice) {
			resetBoxMessage.text = "You do not have enough coins to restore your health.";
			canRestoreHealth = false;
		} else {
			resetBoxMessage.text = "Do you want to restore your health?";
			canRestoreHealth = true;
		}

		coinValueHealth.text = coin.ToString();
		coinResetPrice.text = resetHealthPrice.ToString();
		resetHealthBox.SetActive (true);
	}

	/// <summary>
	/// Restores 3 lives and deducts the price by adding a negative amount. The box closes whether
	/// or not the purchase went through.
	/// </summary>
	public void BuyHealth()
	{
		if (canRestoreHealth) {
			SoundController.instance.PlayCoinPurchase ();
			life = 3;
			lifeStatus.rectTransform.sizeDelta = new Vector2(110, 17);
			btResetHealth.SetActive (false);
			MainController.instance.AddCoin (-resetHealthPrice);
		}
		HideResetHealthBox ();
	}

	/// <summary>
	/// Also clears isGameOver, which resumes play.
	/// </summary>
	public void HideResetHealthBox()
	{
		ads.HideBanner ();
		SoundController.instance.PlayButtonHit ();
		panelControl.SetActive (true);
		resetHealthBox.SetActive (false);
		isGameOver = false;
	}

	/// <summary>
	/// Forward the on-screen control buttons to the spawned player. They need LoadLevel to have
	/// found a player first.
	/// </summary>
	public void Jumping() {
		playerController.Jump ();		
	}

	public void MoveLeft() {
		playerController.MoveLeft ();
	}

	public void MoveRight() {
		playerController.MoveRight ();
	}

	public void MoveStop() {
		playerController.MoveStop ();
	}

}
