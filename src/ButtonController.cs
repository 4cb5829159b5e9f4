using UnityEngine;

/// <summary>
/// The Main scene's menu: gives each level button its number and saved stars, and shows the loading
/// panel while a level loads.
/// </summary>
public class ButtonController : MonoBehaviour
{
    public LevelButtonController[] levelButtons;
    public PanelLoadingController panelLoading;

    /// <summary>
    /// Singleton Pattern
    /// </summary>
    public static ButtonController instance = null;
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
    }

    // Use this for initialization
    void Start()
    {
        // Button i is level i + 1, as MainController.GoGame counts them.
        for (int i = 0; i < levelButtons.Length; i++)
        {
            levelButtons[i].Init(i + 1, GamePrefs.GetLevelStar(i + 1));
        }
    }

    public void ShowLoadPanel()
    {
        panelLoading.ShowLoadPanel();
    }
}
