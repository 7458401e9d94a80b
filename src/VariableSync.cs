/*
 * Counts presses for two runners, a and b, during InGame and moves the pressing side's runner 2
 * units along x per press. Online, Space or PushButton sends SendNumA or SendNumB as an RPC to all
 * clients, so every client raises the same counter and moves the same runner. Offline, the player
 * is A, and Update presses for B at random gaps of 0.5 to 2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using ExitGames.Client.Photon;

public class VariableSync : MonoBehaviourPunCallbacks
{
    private GameManager gameManager;

    [SerializeField]private GameObject a;
    [SerializeField]private GameObject b;
    [SerializeField]private GameObject mainCamera;
    private Animator a_anim;
    private Animator b_anim;

    [SerializeField]private AudioSource SE;
    public AudioClip run;

    private float time = 0;
    private float rand;

    public int btmNumA;
    public int btmNumB;

    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        a_anim = a.GetComponent<Animator>();
        b_anim = b.GetComponent<Animator>();
        //ランダムは戦う側にはない 戦わせられる側にある
        if(TitleUI.network == "Offline")rand = Random.Range(0.5f,2.0f);
    }

    void Update()
    {
        if(gameManager.gameMode == "InGame")
        {
            if(Input.GetKeyDown(KeyCode.Space))
            {
                // Any team value other than "A" takes the B branch.
                if(TitleUI.team == "A")
                {
                    if(TitleUI.network == "Online")
                    {
                        photonView.RPC("SendNumA",RpcTarget.All);
                    }
                    else
                    {
                        // Offline, Space counts for A as PushButton does, and slides A there through
                        // Move.
                        btmNumA++;
                        StartCoroutine(Move());
                    }
                }
                else
                {
                    // Offline, a non-A press counts nothing; only the sound plays.
                    if(TitleUI.network == "Online")
                    {
                        photonView.RPC("SendNumB",RpcTarget.All);
                    }
                }
                // The sound plays on every Space press during InGame, whether or not a count was
                // made.
                SE.PlayOneShot(run);
            }
        }

        if(TitleUI.network == "Offline")
        {
            if(gameManager.gameMode == "InGame")
            {
                time += Time.deltaTime;
                // With rand at 1.2, for example, B steps once time passes 1.2 s; the timer then
                // resets and a new 0.5 to 2.0 second wait is drawn.
                if(time > rand)
                {
                    time = 0;
                    rand = Random.Range(0.5f,2.0f);
                    // A direct call, not an RPC, so only this client counts and moves B.
                    SendNumB();
                }
            }
        }
    }

    [PunRPC] //player A
    void SendNumA()
    {
        btmNumA++;
        a_anim.SetInteger("Animate",2);
        // The RPC path moves the runner instantly, with no smoothing.
        a.transform.position = new Vector3(a.transform.position.x + 2 ,a.transform.position.y,a.transform.position.z);
    }

    [PunRPC] //player B some person in B team
    void SendNumB()
    {
        btmNumB++;
        b_anim.SetInteger("Animate",2);
        //夢喰いメリーのバック走
        b.transform.position = new Vector3(b.transform.position.x + 2 ,b.transform.position.y,b.transform.position.z);
    }

    IEnumerator Move()
    {
        Vector3 startPos = a.transform.position; //開始時の座標
        float endPosX = a.transform.position.x + 2;
        AnimationCurve anim = new AnimationCurve();
        float moveTime = 0.3f; //移動にかかる時間
        float time = 0;
        a_anim.SetInteger("Animate",2);
        anim.AddKey(new Keyframe(0,startPos.x)); //（始まる時間、キャラの座標）
        // The curve runs from the start x to 2 units further along in 0.3 s. y and z are re-read
        // each frame, so only x changes.
        anim.AddKey(new Keyframe(moveTime,endPosX)); //（終わる時間、キャラの座標）
        while (true)
        {
            time += Time.deltaTime;
            a.gameObject.transform.position =  new Vector3(anim.Evaluate(time),a.gameObject.transform.position.y,a.gameObject.transform.position.z);
            if (time > moveTime) break;
            yield return null;
        }
    }

    public void GameEnd()
    {
        CancelInvoke("SendNumB");
    }

    public void PushButton()
    {
        if(gameManager.gameMode == "InGame")
        {        
            if(TitleUI.team == "A")
            {
                if(TitleUI.network == "Online")
                {
                    photonView.RPC("SendNumA",RpcTarget.All);
                }
                else
                {
                    // Offline PushButton jumps A instantly through SendNumA, whereas offline Space
                    // slides A through Move; both add one to btmNumA.
                    SendNumA();
                }
            }
            else
            {
                if(TitleUI.network == "Online")
                {
                    photonView.RPC("SendNumB",RpcTarget.All);
                }
            }
            SE.PlayOneShot(run);
        }
    }
}
