/*
 * Drives a panel of volume rows, each tied to an AudioMixer exposed parameter named in mix_name.
 * AudioSetting_Canvas builds one AudioSetting per row in Start and forwards UI events to it by row
 * index. Each AudioSetting keeps an AudioProfile holding a volume and a mute flag, loaded and
 * saved through SaveGame. Every change ends in VolumeImage_Change, which updates the row's text
 * and speaker sprite and then pushes the slider value into the mixer. The mixer and the sprite
 * array sit in static fields so the nested rows can reach them.
 */
using BayatGames.SaveGameFree;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioSetting_Canvas : MonoBehaviour
{
    [SerializeField] private GameObject backbutton;
    [SerializeField] private GameObject audiosettingbutton;
    [SerializeField] private GameObject base_panel;

    /// <summary>
    /// Rows are used in this order, and volume_panels and mix_name are read at the same index, so
    /// mix_name needs at least as many entries as there are panels.
    /// </summary>
    [SerializeField] private GameObject[] volume_panels; // master,bgm,se,vo
    [SerializeField] private AudioMixer aud_mixer; // 使用するmixer
    [SerializeField] private Sprite[] vol_images;
    [SerializeField] private string[] mix_name;
    private AudioSetting[] audiosetting;

    /// <summary>
    /// Static so AudioSetting instances can read them; Start fills both before any row is built,
    /// because each row's constructor already calls VolumeImage_Change and, through it,
    /// MixerValue_Change.
    /// </summary>
    private static Sprite[] volumeimages; // イメージ画像の格納
    private static AudioMixer audiomixer; // 使用するオーディオミキサー
    private bool complete;


    private void Start()
    {
        volumeimages = vol_images;
        audiomixer = aud_mixer;
        var bar_num = volume_panels.Length;
        audiosetting = new AudioSetting[bar_num];
        for (int i = 0; i < bar_num; i++)
        {
            audiosetting[i] = new AudioSetting(volume_panels[i], i, mix_name[i]);
        }

        complete = true;
    }

    public void ValueChange(int num)
    {
        // Calls that arrive before Start has finished, while audiosetting is still unset, are
        // ignored; the button handlers below have no such check.
        if (complete == true)
        {
            Debug.Log("here");
            Debug.Log(audiosetting.Length);
            audiosetting[num].Slider_ValueChange();
        }
    }

    public void ValueDown_Button(int num)
    {
        audiosetting[num].Slider_ValueChange_Button(false);
    }

    public void ValueUp_Button(int num)
    {
        audiosetting[num].Slider_ValueChange_Button(true);
    }

    public void MuteButton(int num)
    {
        audiosetting[num].Slider_Mute();
    }

    /// <summary>
    /// BackButton_Push and AudioSettingButton_Push mirror each other, so the panel and back button
    /// are shown exactly when the open button is hidden.
    /// </summary>
    public void BackButton_Push()
    {
        base_panel.SetActive(false);
        backbutton.SetActive(false);
        audiosettingbutton.SetActive(true);
    }

    public void AudioSettingButton_Push()
    {
        base_panel.SetActive(true);
        backbutton.SetActive(true);
        audiosettingbutton.SetActive(false);
    }

    private class AudioSetting : AudioSetting_Canvas
    {
        private class AudioProfile
        {
            public string mixer_name { get; private set; } // mixerの名前格納
            public float mixer_volume { get; private set; } // mixerのボリューム格納
            public bool mixer_mute { get; private set; } // mixerのミュートのフラグ格納


            public AudioProfile(string mixer_name)
            {
                this.mixer_name = mixer_name;
            }

            public AudioProfile(string mixer_name, float mixer_volume, bool mixer_mute)
            {
                this.mixer_name = mixer_name;
                this.mixer_volume = mixer_volume;
                this.mixer_mute = mixer_mute;
            }


            public void volume_change(float value)
            {
                mixer_volume = value;
            }

            public void flag_change(bool value)
            {
                mixer_mute = value;
            }
        }

        /// <summary>
        /// Each profile is saved under this prefix plus its mixer name, so every row needs a
        /// different mixer name to keep separate data.
        /// </summary>
        private const string audioprofile = "AUDIO_PROFILE_"; // 保存データの接頭語

        private AudioProfile audioProfile; // 個性の格納

        private Slider slider { get; set; }
        private TextMeshProUGUI text_Volume { get; set; } // UI上のボリュームのテキスト
        private Image volume_image { get; set; } // 現在のボリュームの数値に応じたスピーカーの表記用

        private float min = -80;
        private float max = 20;
        private float center;
        public int my_number { get; private set; }
        
        /// <summary>
        /// 各Audio設定コンポーネント
        /// </summary>
        /// <param name="object_">この一本のセルを指定</param>
        /// <param name="number">上から順番に0から</param>
        /// <param name="name_ap">MasterのMixer名</param>
        public AudioSetting(GameObject object_, int number, string name_ap)
        {
            slider = object_.GetComponentInChildren<Slider>();
            // Takes the second TextMeshProUGUI and the second Image found under the row, so the
            // order of the row's children decides which ones are used.
            text_Volume = object_.GetComponentsInChildren<TextMeshProUGUI>()[1];
            volume_image = object_.GetComponentsInChildren<Image>()[1];
            my_number = number;

            // A mixer with no saved profile starts at volume 50, unmuted; saving straight back
            // makes its key exist from then on.
            audioProfile =
                SaveGame.Load<AudioProfile>(audioprofile + name_ap, new AudioProfile(name_ap, 50, false));
            SaveGame.Save(audioprofile + audioProfile.mixer_name, audioProfile);
            slider.value = audioProfile.mixer_volume;
            // A muted profile shows the slider at 0, while mixer_volume keeps the level to restore
            // on unmute.
            if (audioProfile.mixer_mute == true)
            {
                slider.value = 0;
            }

            VolumeImage_Change(slider.value);
        }


        /// <summary>
        /// While muted, a slider move does not overwrite the stored volume, but any value above 0
        /// clears the mute flag; for example, muted with 70 stored, a move to 30 keeps 70 and
        /// unmutes, so only the next move is stored.
        /// </summary>
        public void Slider_ValueChange() // sliderの値が変更したら値を格納
        {
            if (audioProfile.mixer_mute == false)
            {
                audioProfile.volume_change(slider.value);
            }

            if (slider.value > 0)
            {
                audioProfile.flag_change(false);
            }

            SaveGame.Save(audioprofile + audioProfile.mixer_name, audioProfile);
            VolumeImage_Change(slider.value);
        }

        /// <summary>
        /// Only moves the slider by 10 in either direction; the Slider clamps to its own range, and
        /// saving happens only where the slider's change is handled.
        /// </summary>
        public void Slider_ValueChange_Button(bool up)
        {
            if (up == true)
            {
                slider.value += 10;
            }
            else
            {
                slider.value -= 10;
            }
        }

        /// <summary>
        /// Toggles mute. The flag is set before the slider moves, so Slider_ValueChange, if it runs
        /// on that change, keeps the stored volume while the slider drops to 0. On unmute the
        /// slider returns to that stored volume.
        /// </summary>
        public void Slider_Mute()
        {
            Debug.Log("Mute_" + audioProfile.mixer_mute);
            if (audioProfile.mixer_mute == false)
            {
                audioProfile.flag_change(true);
                slider.value = 0;
            }
            else
            {
                audioProfile.flag_change(false);
                slider.value = audioProfile.mixer_volume;
            }

            SaveGame.Save(audioprofile + audioProfile.mixer_name, audioProfile);
            VolumeImage_Change(slider.value);
        }

        public void VolumeImage_Change(float value)
        {
            text_Volume.text = value.ToString("F0");
            // Picks one of four sprites by level, so vol_images needs at least four entries; for
            // example, 50 gives index 2, 20 gives 1, and anything under 0.8 gives 0.
            if (value > 66.6f)
            {
                volume_image.sprite = volumeimages[3];
            }
            else if (value > 33.3f)
            {
                volume_image.sprite = volumeimages[2];
            }
            else if (value >= 0.8f)
            {
                volume_image.sprite = volumeimages[1];
            }
            else
            {
                volume_image.sprite = volumeimages[0];
            }

            MixerValue_Change();
        }

        public void MixerValue_Change()
        {
            // Maps the slider to decibels on a square-root curve: 100 gives 0, 25 gives
            // sqrt(0.25)*80-80 = -40, and 0 gives -80.
            var converted_ap = slider.value / 100;
            var mixer_value = Mathf.Sqrt(converted_ap) * 80f - 80;
            Debug.Log("set_value" + converted_ap);
            var val = audiomixer.SetFloat(audioProfile.mixer_name, mixer_value);
            // If SetFloat reports failure, it is called once more with the same arguments and that
            // result is only logged.
            if (val == true)
            {
                Debug.Log("set_Float:" + val);
            }
            else
            {
                Debug.Log("set_Float:" + val);
                val = audiomixer.SetFloat(audioProfile.mixer_name, mixer_value);
                Debug.Log("re_set_Float:" + val);
            }
        }
    }
}
