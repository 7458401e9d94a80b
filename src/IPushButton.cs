using UnityEngine;
using UnityEngine.UI;


public interface IPushButton
{
    /// <summary>
    /// ボタンが押されたとき
    /// </summary>
    void Push();
}
