/*
 * Runs a rate-the-game prompt: InitPanel shows the question, and the Yes and No handlers open a
 * follow-up panel. Each closing choice stores the "Feedback" key as 1 in PlayerPrefs and then
 * hides all three panels. The selected language decides the text and which community page is shown
 * and opened. Russian texts come from Lang, and other languages keep the texts already set on the
 * Text components.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class LikeGame: UIElement
{
    public GameObject LikeGamePanel, GameLikePanel, GameNotLikePanel, VKGroupPanel, FBGroupPanel;
    public Text LikeGameT, DontLikeGameT, LeavePositiveFeeback, Yes1, Yes2, Yes3, No1, No2, No3;

    public static LikeGame Instance { get; private set; }

    void Start()
    {
        Instance = this;
        // Only one community panel is visible, matching the page LeaveBadFeedback opens for the
        // same language.
        if (Lang.Selected == Language.RU) {
            VKGroupPanel.SetActive(true);
            FBGroupPanel.SetActive(false);
        } else {
            VKGroupPanel.SetActive(false);
            FBGroupPanel.SetActive(true);
        }
    }

    public override void InitPanel()
    {
        // Hides both follow-up panels, so each opening starts at the question.
        ClosePanel();
        LikeGamePanel.SetActive(true);

        if(Lang.Selected == Language.RU) {
            LikeGameT.text = Lang.LikeGameRU;
            Yes1.text = Lang.YesRU;
            Yes2.text = Lang.YesRU;
            Yes3.text = Lang.YesRU;
            No1.text = Lang.NoRU;
            No2.text = Lang.NoRU;
            No3.text = Lang.NoRU;
        }
    }

    public override void UpdateInfo()
    {
    }

    public override void ClosePanel()
    {
        LikeGamePanel.SetActive(false);
        GameLikePanel.SetActive(false);
        GameNotLikePanel.SetActive(false);
    }

    public void OpenVK()
    {
        Application.OpenURL("https://vk.com/examplegamegroup");
    }
    public void OpenFB()
    {
        Application.OpenURL("https://www.facebook.com/groups/000000000000000/");
    }

    public void GameLike()
    {
        // The follow-up panel opens without hiding the question panel.
        GameLikePanel.SetActive(true);
        if(Lang.Selected == Language.RU) {
            LeavePositiveFeeback.text = Lang.LeaveFeedbackRU;
        }
    }

    public void GameNotLike()
    {
        GameNotLikePanel.SetActive(true);
        if(Lang.Selected == Language.RU) {
            DontLikeGameT.text = Lang.DontLikeGameRU;
        }
    }

    public void LeaveBadFeedback()
    {
        if(Lang.Selected == Language.RU) {
            OpenVK();
        } else {
            OpenFB();
        }
        // Every exit stores this flag; nothing in this class reads it.
        PlayerPrefs.SetInt("Feedback", 1);
        ClosePanel();
    }

    public void LeaveGoodFeedback()
    {
        // Opens the app's store listing through the market URI scheme.
        Application.OpenURL("market://details?id=com.example.app");
        PlayerPrefs.SetInt("Feedback", 1);
        ClosePanel();
    }

    public void NoFeedBack()
    {
        PlayerPrefs.SetInt("Feedback", 1);
        ClosePanel();
    }
}
