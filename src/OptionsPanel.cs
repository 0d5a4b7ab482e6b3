/*
 * Settings panel for music, volume, mouse sensitivity and graphics quality, each stored in
 * PlayerPrefs. InitPanel copies the stored values into the controls while IgnoreValChange is true;
 * MusicOnOff does nothing during that time, so filling in the toggle cannot flip the saved music
 * setting. Opening the panel also shows the PlayerStats demo character with the saved weapon, and
 * ClosePanel hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsPanel : UIElement {

    public GameObject OptPanel;

    public static OptionsPanel Instance { get; private set; }

    //Captions
    public UnityEngine.UI.Text SoundTXT;
    public UnityEngine.UI.Text VolumeTXT;
    public UnityEngine.UI.Text MouseTXT;
    public UnityEngine.UI.Text GraphicsTXT;

    public UnityEngine.UI.Text SoundValTXT;


    //Elements
    public UnityEngine.UI.Slider AudioVol;
    public UnityEngine.UI.Slider MouseSens;
    public UnityEngine.UI.Toggle Sound;
    public UnityEngine.UI.Dropdown GFXQual;

    /// <summary>
    /// Starts as true, so MusicOnOff changes nothing until the first InitPanel has finished.
    /// </summary>
    bool IgnoreValChange = true;


    // Use this for initialization
    void Start() {
        Instance = this;
        ClosePanel();
    }

    public override void InitPanel() {
        OptPanel.SetActive(true);

        if (Lang.Selected == Language.RU) {
            SoundTXT.text = Lang.MusicRU;
            VolumeTXT.text = Lang.VolumeRU;
            MouseTXT.text = Lang.MouseSensRU;
            GraphicsTXT.text = Lang.QualityRU;
        } else {
            SoundTXT.text = "Sound:";
            VolumeTXT.text = "Volume:";
            MouseTXT.text = "Mouse sens.";
            GraphicsTXT.text = "GFX Quality:";
        }





        IgnoreValChange = true;


        Debug.Log("Sound is on: " + PlayerPrefs.GetInt("music"));
        // Any nonzero value means music is on; a missing key reads as 0, so music counts as off
        // until it has been saved once.
        if (PlayerPrefs.GetInt("music") != 0) {
            if (Sound.isOn == false) {
                Sound.isOn = true;
            }
        } else {
            Sound.isOn = false;
        }
        UpdateToogle();

        // An unset key reads as 0, so the sliders start at zero on a fresh install.
        AudioVol.value = PlayerPrefs.GetFloat("vol");
        MouseSens.value = PlayerPrefs.GetFloat("mouse");
        GFXQual.value = QualitySettings.GetQualityLevel();

        PlayerStats.Instance.DemoPlayer.SetActive(true);
        PlayerStats.Instance.choosePrim(PlayerPrefs.GetString("Infantrywep"));

        // Only now do user changes to the toggle reach MusicOnOff.
        IgnoreValChange = false;
    }
    public override void UpdateInfo() {

    }
    public override void ClosePanel() {
        OptPanel.SetActive(false);
        PlayerStats.Instance.DemoPlayer.SetActive(false);
    }

    /// <summary>
    /// Flips the stored flag between 0 and 1, starts or stops the lobby's audio source to match,
    /// and refreshes the ON/OFF label.
    /// </summary>
    public void MusicOnOff() {
        if (!IgnoreValChange) {
            if (PlayerPrefs.GetInt("music") != 0) {
                PlayerPrefs.SetInt("music", 0);
                Lobby.Instance.aS.Stop();
                UpdateToogle();
            } else {
                PlayerPrefs.SetInt("music", 1);
                Lobby.Instance.aS.Play();
                UpdateToogle();
            }
        }
    }
    void UpdateToogle() {
        if (PlayerPrefs.GetInt("music") != 0) {
            SoundValTXT.text = "ON";
        } else {
            SoundValTXT.text = "OFF";
        }
    }

    public void SetAudioLVL() {
        PlayerPrefs.SetFloat("vol", AudioVol.value);
        // The volume applies at once through the global listener as well as being saved.
        AudioListener.volume = AudioVol.value;
    }

    public void SetMouseSens() {
        PlayerPrefs.SetFloat("mouse", MouseSens.value);
    }

    public void SetGFXQual() {
        QualitySettings.SetQualityLevel(GFXQual.value);
        // The saved value is the level read back after applying it, not the raw dropdown index.
        PlayerPrefs.SetInt("GFX", QualitySettings.GetQualityLevel());

    }
}
