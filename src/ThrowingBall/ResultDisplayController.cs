/*
 * Fills the end-of-game result tables. SetUP shows both team tables and collects their display
 * rows. It then splits the characters in CharacterContainer by team and writes each one's name,
 * points and push count into the rows in order, highlighting the local user's character in yellow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ThrowingBall;
using Photon.Pun;
using Photon.Realtime;
using PhotonHashTable = ExitGames.Client.Photon.Hashtable;

namespace ThrowingBall
{
    public class ResultDisplayController : MonoBehaviour
    {
        /// <summary>
        /// 赤チーム結果表示テーブル
        /// </summary>
        [SerializeField]
        private GameObject Red_ResultTable;

        /// <summary>
        /// 白チーム結果表示テーブル
        /// </summary>
        [SerializeField]
        private GameObject White_ResultTable;

        private Player_ResultDisplay[] red_PlayerDisplays;
        private Player_ResultDisplay[] white_PlayerDisplays;

        private CharacterContainer characterContainers;

        /// <summary>
        /// 初期化メソッド
        /// テーブルのアクティブ化
        /// 各テーブルのプレイヤー取得
        /// コンテナからプレイヤー情報の取得
        /// リザルト表示
        /// </summary>
        public void SetUP()
        {
            characterContainers = FindObjectOfType<CharacterContainer>();
            // The tables are activated before the child search because GetComponentsInChildren
            // skips inactive objects by default.
            Red_ResultTable.gameObject.SetActive(true);
            White_ResultTable.gameObject.SetActive(true);

            //なぜかSetActive(false)として使用しているものを使えないのでFindGameOBjectWithTagはつかえない
            red_PlayerDisplays = Red_ResultTable.GetComponentsInChildren<Player_ResultDisplay>();
            white_PlayerDisplays = White_ResultTable.GetComponentsInChildren<Player_ResultDisplay>();

            //赤チーム集計
            ThisCharacterPropaty[] red_team =  Count_TeamCharacterPropatys(TeamType.Red,characterContainers.Children);

            //白チーム集計
            var white_team = Count_TeamCharacterPropatys(TeamType.White,characterContainers.Children);
            
            //リザルト表示
            Set_ResultDisplay(red_PlayerDisplays, red_team);
            Set_ResultDisplay(white_PlayerDisplays, white_team);

        }

        /// <summary>
        /// リザルトテーブルに値を格納
        /// </summary>
        /// <param name="resultDisplays"></param>
        /// <param name="characterPropaties"></param>
        private void Set_ResultDisplay(Player_ResultDisplay[] resultDisplays,ThisCharacterPropaty[] characterPropaties)
        {
            // The loop runs over the characters, not the rows. More characters than rows throws an
            // index error, and fewer leaves the extra rows unchanged. For example, 3 red
            // characters with 3 rows fill rows 0 to 2.
            for(int i = 0; i < characterPropaties.Length; i++)
            {
                //得点とプッシュカウントを描画
                resultDisplays[i].SetValue(characterPropaties[i].CharacterName,characterPropaties[i].Get_Point(),characterPropaties[i].PushCount);

                //自身であれば色をつける
                if (characterPropaties[i].IsMyCharacter())
                {
                    resultDisplays[i].SetColor(Color.yellow);
                }
            }
        }

        /// <summary>
        /// キャラクターのTeamを参照し、チーム所属プレイヤーのリストの作成
        /// </summary>
        /// <param name="team"></param>
        /// <param name="children"></param>
        /// <returns></returns>
        private ThisCharacterPropaty[] Count_TeamCharacterPropatys(TeamType team, CharacterContainerChild[] children)
        {
            List<ThisCharacterPropaty> result = new List<ThisCharacterPropaty>();
            for (int i = 0; i < children.Length; i++)
            {
                var characterPropaty = children[i].GetComponent<ThisCharacterPropaty>();
                Debug.Log($"{i}. {characterPropaty.This_Team} : {characterPropaty.MemberID} : {characterPropaty.photonView.Owner.NickName}");
                // Characters of any other team, such as Independent, appear in neither table.
                if (characterPropaty.This_Team == team)
                {
                    result.Add(characterPropaty);
                }
            }
            return result.ToArray();
        }
    }
}
