/*
 * Options screen that copies saved options into sliders and toggles and writes each control change
 * back to saved progress, exporting it at once. UpdateOptionGUI runs on every Show, so the
 * controls match the stored values each time the panel opens. The transparency slider runs 0 to 1
 * while the stored value runs from minTransparency to 1, and the two conversions undo each other.
 * Reset first opens a confirmation panel.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class PanelOptions : Panel
{
    [Header("Options")]
    public Slider transparencySlider;
    public Toggle jumpOnJoystick;
    public Toggle leftHandedToggle;
    public Toggle rightHandedToggle;
	public Slider musicSlider;
	public Slider soundFXSlider;
    public Panel youSure;

    public override void Show()
    {
        UpdateOptionGUI();
        base.Show();
    }

    public void ShowPanel()
    {
        Singleton<GUIManager>.Instance.ShowPanel(this);
        PersistentSingleton<DataManager>.Instance.SceneVisited("OptionPanel");
    }

	public void HidePanel()
	{
		Singleton<GUIManager>.Instance.HidePanel(this);
	}

    public void UpdateOptionGUI()
    {
        float totalRange = 1f - PersistentSingleton<DataManager>.Instance.DataProgress.options.minTransparency;
        float inboundValue = PersistentSingleton<DataManager>.Instance.DataProgress.options.transparency - PersistentSingleton<DataManager>.Instance.DataProgress.options.minTransparency;

        // Maps stored transparency onto the 0..1 slider; e.g. minTransparency 0.2 and transparency
        // 0.6 give range 0.8, offset 0.4, slider 0.5. Lerp from 0 to 1 returns the ratio clamped.
        transparencySlider.value = Mathf.Lerp(0f, 1f, inboundValue / totalRange);

        musicSlider.value = PersistentSingleton<DataManager>.Instance.DataProgress.options.musicVolume;
        soundFXSlider.value = PersistentSingleton<DataManager>.Instance.DataProgress.options.sundFXVolume;


        // Both toggles are set explicitly, so exactly one hand shows as on.
        if (PersistentSingleton<DataManager>.Instance.DataProgress.options.isLeftHanded)
        {
            leftHandedToggle.isOn = true;
            rightHandedToggle.isOn = false;
        }
        else
        {
            rightHandedToggle.isOn = true;
            leftHandedToggle.isOn = false;
        }

        jumpOnJoystick.isOn = PersistentSingleton<DataManager>.Instance.DataProgress.options.isJumpOnJoystick;





    }
public void ResetOptions()
    {
		Singleton<GUIManager>.Instance.ShowPanel(youSure);
    }

    public void ActualResetOptions()
    {
        // Defaults come from a fresh Options; export happens before the controls refresh.
        PersistentSingleton<DataManager>.Instance.DataProgress.options = new Options();
        PersistentSingleton<DataManager>.Instance.ExportProgress();
        UpdateOptionGUI();
    }

    public void TransparencyUpdate()
    {
        float totalRange = 1f - PersistentSingleton<DataManager>.Instance.DataProgress.options.minTransparency;
        // Inverse of the mapping in UpdateOptionGUI: slider 0.5 with min 0.2 stores 0.2 + 0.5 ×
        // 0.8 = 0.6.
        PersistentSingleton<DataManager>.Instance.DataProgress.options.transparency = PersistentSingleton<DataManager>.Instance.DataProgress.options.minTransparency + transparencySlider.value * totalRange;

        PersistentSingleton<DataManager>.Instance.ExportProgress();
    }

    public void MusicVolumeUpdate()
    {
		PersistentSingleton<DataManager>.Instance.DataProgress.options.musicVolume = musicSlider.value;

		PersistentSingleton<DataManager>.Instance.ExportProgress();

		// The sound manager gets the saved value right after export, so the change is heard at
		// once.
		PersistentSingleton<SoundManager>.Instance.MusicVolume = PersistentSingleton<DataManager>.Instance.DataProgress.options.musicVolume;

    }

	public void SoundFxVolumeUpdate()
	{
		PersistentSingleton<DataManager>.Instance.DataProgress.options.sundFXVolume = soundFXSlider.value;

		PersistentSingleton<DataManager>.Instance.ExportProgress();

		PersistentSingleton<SoundManager>.Instance.SfxVolume = PersistentSingleton<DataManager>.Instance.DataProgress.options.sundFXVolume;

	}

    public void MakeLeftHanded(bool isLeft)
    {
        PersistentSingleton<DataManager>.Instance.DataProgress.options.isLeftHanded = isLeft;
        PersistentSingleton<DataManager>.Instance.ExportProgress();
    }

    public void MakeRightHanded(bool isRight)
    {
		// Both hand toggles write the same flag; the right toggle turning off makes the player
		// left-handed.
		PersistentSingleton<DataManager>.Instance.DataProgress.options.isLeftHanded = !isRight;
		PersistentSingleton<DataManager>.Instance.ExportProgress();
    }

    public void JumpOnJoystick(bool jump)
    {
		PersistentSingleton<DataManager>.Instance.DataProgress.options.isJumpOnJoystick = jump;
		PersistentSingleton<DataManager>.Instance.ExportProgress();
    }
}
