using UnityEngine;

/// <summary>
/// The countdown calls SetUp after the match switches to InGame.
/// </summary>
public interface GameUISetUp
{
    /// <summary>
    /// ゲームUIの準備
    /// </summary>
    void SetUp();
}
