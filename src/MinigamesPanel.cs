/*
 * Minigame menu panel, shown and hidden by toggling one GameObject. Start translates the labels
 * for RU and then hides the panel. The select methods leave the lobby by loading another scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MinigamesPanel : UIElement
{

    //MinigamesMenu bottons text
    public static MinigamesPanel Instance;
    public Text Caption;
    public Text BackButton;
    public Text MinigamesMMenu;
    public Text MinigamesAddCoinsM;

    public GameObject MinigamesPanelGO;

    void Start() {
        Instance = this;
        if (Lang.Selected == Language.RU) {
            Caption.text = Lang.PlayMinigamesRU;
            BackButton.text = Lang.BackRU;
            MinigamesMMenu.text = Lang.MinigamesRU;
            MinigamesAddCoinsM.text = Lang.PlayMinigamesRU;
        }
        ClosePanel();
    }

    public override void InitPanel(){
        MinigamesPanelGO.SetActive(true);
    }
    public override void UpdateInfo(){

    }
    public override void ClosePanel(){
            MinigamesPanelGO.SetActive(false);
    }

    public void SelectFreeMinigame(string NameGame) {
        SceneManager.LoadScene(NameGame);
    }
    public void SelectBallMinigame(int mode) {
        // Scene loading carries no arguments, so the chosen mode reaches the Ball scene through
        // the PlayerPrefs key GameMode.
        PlayerPrefs.SetInt("GameMode", mode);
        SceneManager.LoadScene("Ball");
    }
}
