using UnityEngine;
using Photon.Pun;

/// <summary>
/// Get_MyCharacter returns what GenerationCharacter created, so generate the character first.
/// </summary>
public interface ICharacterFactory
{
    /// <summary>
    /// キャラクター生成
    /// </summary>
    void GenerationCharacter(RaceType raceType);
    /// <summary>
    /// 生成したプレイヤーを取得
    /// </summary>
    GameObject Get_MyCharacter();
}
