/*
 * Sound on/off toggle for the title screen. Start syncs the toggle with the stored sound setting.
 * A click applies the new isOn, stops the character's sound when turned off, and counts "Sound_On"
 * or "Sound_Off".
 */
using UnityEngine;

public class SoundButtonView : CCToggleButton
{
    [Inject] public CCCharacterManager m_CharacterManager { set; get; }

    protected override void Start()
    {
        base.Start();
        isOn = CCSound.GetSoundEnable();
        CCSound.SetSoundEnable(isOn);
    }

    protected override void OnButtonClick()
    {
        base.OnButtonClick();
        CCSound.SetSoundEnable(isOn);
        string flurryStr = isOn ? "On" : "Off";

        if (!isOn)
        {
            m_CharacterManager.MainCharacter.Animation.SetStopSound();
        }

        flurryStr = "Sound_" + flurryStr;
        CCFlurry.Count("Cover", "Clicks", flurryStr);
    }
}
