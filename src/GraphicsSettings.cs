/*
 * Links a graphics slider and a post-processing toggle to Unity quality levels and saved settings:
 * slider positions 0, 1 and 2 map to quality levels 0, 2 and 4, and the slider position and toggle
 * state are stored in SaveData and saved at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicsSettings : MonoBehaviour {
   public void SetSliderValueToLastTime(Slider graphicsSlider)
    {
        graphicsSlider.value = SaveData.Instance.qualitysetting;
    }
    public void ChangeQuality(int level)
    {
      
        QualitySettings.SetQualityLevel(level);

    }
  public void value(Slider slider)
    {
        // The slider value is cut to an int, so 1.0 sets level 2, and positions outside 0 to 2
        // change nothing.
        switch((int)slider.value)
        {
            case 0:
                ChangeQuality(0);
                break;
            case 1:
                ChangeQuality(2);
                break;
            case 2:
                ChangeQuality(4);
                break;
        }
    }
   public void value(int value)
    {
        switch (value)
        {
            case 0:
                ChangeQuality(0);
                break;
            case 1:
                ChangeQuality(2);
                break;
            case 2:
                ChangeQuality(4);
                break;
        }
    }
   public void SaveQuality(Slider qualityslider)
    {
        // Stores the slider position rather than the quality level, so SetSliderValueToLastTime
        // restores the same position.
        SaveData.Instance.qualitysetting = (int)qualityslider.value;
        GSF_SaveLoad.SaveProgress();
    }
    public void Toggle(Toggle toggle)
    {
        toggle.isOn = SaveData.Instance.Postprocessing;

    }
    public void ToggleChange(Toggle toggle)
    {
        SaveData.Instance.Postprocessing = toggle.isOn;
        GSF_SaveLoad.SaveProgress();
    }

   
}
