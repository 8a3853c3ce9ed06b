/*
 * Handles the menu buttons. They set GameHandler.numPlayers before loading the game scene, toggle
 * the settings and credits panels, and link two sliders to the mixer's exposed EffectVol and
 * MusicVol parameters.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;

public class MenuButtons : MonoBehaviour {

    public string gameSceneName = "";

    public GameObject settingsToggleObject = null;
    public GameObject creditsToggleObject = null;

    public Slider effectSlider = null;
    public Slider musicSlider = null;

    public AudioMixer mixer = null;

    /// <summary>
    /// Both panels start hidden, and each toggle method flips one of them.
    /// </summary>
    void Start()
    {
        settingsToggleObject.SetActive(false);
        creditsToggleObject.SetActive(false);
    }

    public void quit()
    {
        Application.Quit();
    }

    public void startSinglePlayer()
    {
        GameHandler.numPlayers = 1;
        SceneManager.LoadScene(gameSceneName);
    }

    public void startMultiPlayer()
    {
        GameHandler.numPlayers = 2;
        SceneManager.LoadScene(gameSceneName);
    }

    public void toggleSettings()
    {
        settingsToggleObject.SetActive(!settingsToggleObject.activeSelf);

        // On opening, the sliders are set from the mixer's current values so they match any
        // earlier change.
        if (settingsToggleObject.activeSelf)
        {
            float vol;
            if (mixer.GetFloat("EffectVol", out vol))
                effectSlider.value = vol;
            if (mixer.GetFloat("MusicVol", out vol))
                musicSlider.value = vol;
        }
    }

    public void toggleCredits()
    {
        creditsToggleObject.SetActive(!creditsToggleObject.activeSelf);
    }

    public void setEffectVolume(float vol)
    {
        // At the slider minimum (within 0.01) the mixer gets -80, its floor, instead of the slider
        // value, so the lowest position mutes. setMusicVolume does the same.
        if (Mathf.Abs(vol - effectSlider.minValue) < 0.01f)
            mixer.SetFloat("EffectVol", -80.0f);
        else mixer.SetFloat("EffectVol", vol);
    }

    public void setMusicVolume(float vol)
    {
        if (Mathf.Abs(vol - musicSlider.minValue) < 0.01f)
            mixer.SetFloat("MusicVol", -80.0f);
        else mixer.SetFloat("MusicVol", vol);
    }
}
