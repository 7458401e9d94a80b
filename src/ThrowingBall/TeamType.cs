/*
 * Team a participant belongs to; Independent sits apart from Red and White.
 */
using UnityEngine;
namespace ThrowingBall
{
    /// <summary>
    /// 所属しているチーム
    /// </summary>
    public enum TeamType
    {
        Red,
        White,
        Independent
    }


}
