/*
 * Contract for heart rate UI: bind a text and heart image, then set colors from each bpm.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public interface IHeartrateUIController
{
    void Set_UI(TextMeshProUGUI text_ui, Image image_heart);

    /// <summary>
    /// 心拍数を最高心拍数から
    /// パーセントを求めて色を決める
    /// </summary>
    void HeartRateHandller(float bpm);
}
