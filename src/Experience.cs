/*
 * Adds experience to the total stored under "ppExperience" and moves the slider to the new total.
 */
using UnityEngine;
using UnityEngine.UI;

public class Experience : MonoBehaviour
{
    public ParticleSystem particleSlider;
    public Slider slider;

    public void AddExp(int exp)
    {
        int total = PlayerPrefs.GetInt("ppExperience") + exp;
        PlayerPrefs.SetInt("ppExperience", total);
        slider.value = total;
    }
}
