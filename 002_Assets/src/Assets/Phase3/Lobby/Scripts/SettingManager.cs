/*
 * Keeps a draggable dot in step with two volume progress bars and pushes the extreme values to
 * SoundManager. Both dictionaries are keyed by bar name, so the two bars need different names.
 * Start places each dot from the bar's current value and then subscribes to ValueChanged;
 * OnDestroy removes those handlers.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingManager : MonoBehaviour
{
    public dfProgressBar VoiceBar;
    public dfSprite VoiceDot;
    public dfProgressBar EffectBar;
    public dfSprite EffectDot;

    /// <summary>
    /// Track width taken from the voice bar and used to place the dots on both bars.
    /// </summary>
    private float controlRange;

    Dictionary<string, dfControl> uiDictionary = new Dictionary<string, dfControl>();
    Dictionary<string, SoundTypeEnum> soundControlDictionary = new Dictionary<string, SoundTypeEnum>();

    // Use this for initialization
    void Start()
    {
        uiDictionary[VoiceBar.name] = VoiceDot;
        uiDictionary[EffectBar.name] = EffectDot;
        soundControlDictionary[VoiceBar.name] = SoundTypeEnum.Voice;
        soundControlDictionary[EffectBar.name] = SoundTypeEnum.Effect;
        
        controlRange = VoiceBar.Size.x;
        // Centers the dot on the value: with width 200, value 0.5 and a 20-wide dot, x = 100 - 10
        // = 90.
        float _dotPosVoice = controlRange * VoiceBar.Value - VoiceDot.Size.x / 2;
        float _dotPosEffect = controlRange * EffectBar.Value - EffectDot.Size.x / 2;
        // At or below zero the dot is pinned half outside the left edge and given the
        // "colorball_06" sprite.
        if (_dotPosVoice <= 0)
        {
            _dotPosVoice = -(VoiceDot.Size.x / 2);
            VoiceDot.SpriteName = "colorball_06";
        }
        // The right end is pinned so the dot's center sits on the bar's end.
        if(_dotPosVoice >= VoiceBar.Size.x - VoiceDot.Size.x / 2)
        {
            _dotPosVoice = VoiceBar.Size.x - VoiceDot.Size.x / 2;
        }

        if (_dotPosEffect <= 0)
        {
            _dotPosEffect = -(EffectDot.Size.x / 2);
            EffectDot.SpriteName = "colorball_06";
        }
        if (_dotPosEffect >= EffectBar.Size.x - EffectDot.Size.x / 2)
        {
            _dotPosEffect = EffectBar.Size.x - EffectDot.Size.x / 2;
        }
        VoiceDot.RelativePosition = new Vector3(_dotPosVoice, VoiceDot.RelativePosition.y, 0);
        EffectDot.RelativePosition = new Vector3(_dotPosEffect, EffectDot.RelativePosition.y, 0);
        
        VoiceBar.ValueChanged += vBarSliding;
        EffectBar.ValueChanged += vBarSliding;
    }

    void OnDestroy()
    {
        VoiceBar.ValueChanged -= vBarSliding;
        EffectBar.ValueChanged -= vBarSliding;
    }
    /// <summary>
    /// Finds the dot and sound type from the bar's name. Volume is set only at the ends: 0 at the
    /// left and 1 at the right, with no volume change in between. With width 200 and a 20-wide dot,
    /// a value of 0.05 gives x = 10 - 10 = 0, which already counts as muted.
    /// </summary>
    private void vBarSliding(dfControl _dfControl, float _value)
    {
        uiDictionary[_dfControl.name].RelativePosition = new Vector3(controlRange * _value - uiDictionary[_dfControl.name].Size.x / 2, uiDictionary[_dfControl.name].RelativePosition.y, 0);
        if (uiDictionary[_dfControl.name].RelativePosition.x <= 0)
        {
            uiDictionary[_dfControl.name].GetComponent<dfSprite>().SpriteName = "colorball_06";
            SoundManager.Instance.SetSoundVolume(soundControlDictionary[_dfControl.name],0);
        }
        else if (uiDictionary[_dfControl.name].RelativePosition.x >= VoiceBar.Size.x - VoiceDot.Size.x / 2)
        {
            uiDictionary[_dfControl.name].GetComponent<dfSprite>().SpriteName = "colorball_02";
            SoundManager.Instance.SetSoundVolume(soundControlDictionary[_dfControl.name], 1);
        }
        else
        {
            uiDictionary[_dfControl.name].GetComponent<dfSprite>().SpriteName = "colorball_02";
        }
    }
}
