/*
 * Passes the BGM and SE slider values to AudioManager's volume setting, and plays the choice sound
 * when the pointer is released.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioChangeVolume : MonoBehaviour {

    public GameObject BgmSlider;
    public GameObject SeSlider;

    public void setVolume()
    {
        float bgm = BgmSlider.GetComponent<Slider>().value;
        float se = SeSlider.GetComponent<Slider>().value;
        AudioManager.Instance.ChangeVolume(bgm, se);
    }

    public void OnPointerUp()
    {
        AudioManager.Instance.PlaySE(AUDIO.SE_CHOICE, 0f);
    }

}
