using UnityEngine;
using UnityEngine.UI;

// script for master control of volume status
public class VolControl : MonoBehaviour
{

    private AudioManager audioManager;
    [SerializeField] private Slider volumeSlider;
    
    private void Start() {

        // get variiable references
        audioManager = AudioManager.Instance;
        // Replaces the inspector reference, so the slider must be child 0.
        volumeSlider = transform.GetChild(0).GetComponent<Slider>();
        SetSliderValue();
    }

    // this function derives the value of the slider based on saved player preferences
    // using PlayerPrefs
    private void SetSliderValue() {

        //if there is a save value invoke it, else set it as 0.5f as default
        if (PlayerPrefs.HasKey("volume")) {
            volumeSlider.value = PlayerPrefs.GetFloat("volume");
        } else {
            // On first run 0.5 is saved, so later runs read the stored value back.
            PlayerPrefs.SetFloat("volume", 0.5f);
            volumeSlider.value = PlayerPrefs.GetFloat("volume");
        }
        
    }

    // utility functio to change the volume of teh audio manager
    public void ChangeVol(){
        // Passes the slider value straight through; the slider's own min and max bound it.
        audioManager.UpdateVol(volumeSlider.value);
    }
}
