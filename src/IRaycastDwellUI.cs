using UnityEngine;
using UnityEngine.UI;

public interface IRaycastDwellUI
{
    

    /// <summary>
    /// ボタンリストに登録する
    /// </summary>
    void AddList();

    /// <summary>
    /// ボタンのアクション
    /// </summary>
    void OnMouce();
    
    /// <summary>
    /// ボタンのアクションをアウトしたとき
    /// </summary>
    void OutMouce();

}
