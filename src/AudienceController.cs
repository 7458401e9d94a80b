/*
 * Makes this object bounce sideways once when the tug-of-war game ends with the rope near the
 * centre. Update watches TugOfWarManager.gameMode and the rope's x position. The first frame that
 * sees "EndGame" with the rope strictly between x -8 and 8 starts the AudienceMove coroutine. num
 * acts as a run-once guard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudienceController : MonoBehaviour
{
    [SerializeField]
    TugOfWarManager tugOfWarManager;

    [SerializeField] GameObject rope;
    /// <summary>
    /// Stays 0 until the bounce starts, then becomes 1, so later frames that still meet the
    /// condition don't start the coroutine again.
    /// </summary>
    int num;

    void Start()
    {
    }

    void Update()
    {
        // All four conditions are checked every frame. If the game ends with the rope at or beyond
        // ±8, nothing happens unless the rope later moves inside that range.
        if (tugOfWarManager.gameMode == "EndGame" &&
            rope.transform.position.x > -8.0f &&
            rope.transform.position.x < 8.0f &&
            num == 0)
        {
            num++;
            StartCoroutine(AudienceMove());
        }
    }

    public IEnumerator AudienceMove()
    {
        Vector3 startPos = transform.position;
        float PosX = transform.position.x + 2;

        AnimationCurve anim = new AnimationCurve();
        float moveTime = 1.0f;    // 移動にかかる時間
        float time = 0.0f;       // 時間計測用

        // The nine keys alternate between the start x and start x + 2 every 1/8 of moveTime,
        // giving four bounces in one second. For example, start x 5 gives 5, 7, 5, 7, 5, 7, 5, 7,
        // 5 at 0, 0.125, … 1.0 s.
        anim.AddKey(new Keyframe(0, startPos.x));
        anim.AddKey(new Keyframe(moveTime / 8, PosX));
        anim.AddKey(new Keyframe(moveTime * 2 / 8, startPos.x));
        anim.AddKey(new Keyframe(moveTime * 3 / 8, PosX));
        anim.AddKey(new Keyframe(moveTime * 4 / 8, startPos.x));
        anim.AddKey(new Keyframe(moveTime * 5 / 8, PosX));
        anim.AddKey(new Keyframe(moveTime * 6 / 8, startPos.x));
        anim.AddKey(new Keyframe(moveTime * 7 / 8, PosX));
        anim.AddKey(new Keyframe(moveTime * 8 / 8, startPos.x));

        while (true)
        {
            time += Time.deltaTime;
            // The position is written before the time check, so the last frame evaluates the curve
            // at a time just past 1.0 s. Only x changes; y and z are kept.
            gameObject.transform.position = new Vector3
                (anim.Evaluate(time), gameObject.transform.position.y, gameObject.transform.position.z);
            if (time > moveTime)
            {
                break;
            }
            yield return null;
        }
    }
}
