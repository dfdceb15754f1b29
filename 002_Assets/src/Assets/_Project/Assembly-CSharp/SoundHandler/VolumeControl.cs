/*
 * Binds a dfProgressBar to one SoundManager volume. Start shows the current volume for
 * soundsTypeEnum, and OnValueChanged writes the bar's new value back, which SoundManager applies
 * and saves.
 */
using UnityEngine;

class VolumeControl : MonoBehaviour
{
    [SerializeField] public SoundTypeEnum soundsTypeEnum;
    dfProgressBar progressBar;
    SoundManager soundManager;
    
    private void Start()
    {
        progressBar = gameObject.GetComponent<dfProgressBar>();
        soundManager = SoundManager.Instance;
        Init();
    }
    public void Init()
    {
        progressBar.Value = soundManager.GetSoundVolume(soundsTypeEnum);
    }
    public void OnValueChanged(dfControl _control, float _value)
    {
        soundManager.SetSoundVolume(soundsTypeEnum, _value);
    }
}
