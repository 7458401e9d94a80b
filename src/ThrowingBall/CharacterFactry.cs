/*
 * Spawns networked characters on fixed seats around the origin for the Red and White teams.
 * GenerationPlayer first spawns the local user's character, but only if their join type is Player.
 * It then lets the master client fill each team's empty seats with NPCs, up to three members per
 * team. Each spawned character gets buffered RPCs that turn it toward the origin and pass its
 * setup values. When a player leaves, the master takes over the NPCs that player controlled and
 * adds them to create_NPC_List.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;
using PhotonHashTable = ExitGames.Client.Photon.Hashtable;


namespace ThrowingBall
{
    /// <summary>
    /// キャラクターの生成を行うクラス
    /// </summary>
    public class CharacterFactry : MonoBehaviourPunCallbacks
    {
        /// <summary>
        /// NPC用のプレハブ名
        /// </summary>
        private const string NPCCharacterName = "OnlineCharacter/NPC/black_knight";


        /// <summary>
        /// プレイヤーが生成される位置
        /// </summary>
        private Vector3 OriginPoint { get; } = new Vector3(0, 0, 0);

        /// <summary>
        /// 範囲
        /// </summary>
        private const float radius = 5.5f;

        /// <summary>
        /// チームの最大人数
        /// </summary>
        private const int MaxMemberCount = 3;

        /// <summary>
        /// んキャラクターを生成する位置リスト（赤色側)
        /// </summary>
        private Vector3[] Red_GenerationPoint = new Vector3[] {
            new Vector3(-1 * radius, 1, 0),
            new Vector3((-1 * radius) / Mathf.Sqrt(2), 1, (radius) / Mathf.Sqrt(2)),
            new Vector3((-1 * radius) / Mathf.Sqrt(2), 1, (-1 * radius) / Mathf.Sqrt(2)) };

        /// <summary>
        /// キャラクター生成位置（白色側）
        /// </summary>
        private Vector3[] White_GenerationPoint = new Vector3[] {
            new Vector3((radius), 1, 0),
            new Vector3((radius ) / Mathf.Sqrt(2), 1, (radius) / Mathf.Sqrt(2)),
            new Vector3((radius) / Mathf.Sqrt(2), 1, (-1 * radius) / Mathf.Sqrt(2)) };

        /// <summary>
        /// プレイヤーキャラクターを生成する
        /// </summary>
        /// <param name="PrefabName"></param>
        public void GenerationPlayer(string PrefabName,TeamType teamType,int team_number)
        {
            //プレイヤーキャラクター生成
            GenerationMyPlayer(PrefabName,teamType,team_number);
            //NPCを生成（MasterClientのみが担当）
            GenerationNPC();
        }


        /// <summary>
        /// プレイヤーのキャラクターを生成する
        /// </summary>
        public void GenerationMyPlayer(string PrefabName, TeamType teamType, int team_number)
        {
            // Watchers and any other non-Player join type get no character.
            if ( PhotonNetwork.LocalPlayer.Get_JoinPropaty() != JoinType.Player)
            {
                return;
            }

            // If the team is neither Red nor White, the character spawns at the world origin.
            Vector3 genpoint = Vector3.zero;
            if(teamType == TeamType.Red)
            {
                // team_number indexes the three seats, so it must be 0 to 2, and 3 or more throws
                // an index error. For example, Red with 1 gives (-5.5/√2, 1, 5.5/√2), about
                // (-3.89, 1, 3.89).
                genpoint = Red_GenerationPoint[team_number];
            }else if(teamType == TeamType.White)
            {
                genpoint = White_GenerationPoint[team_number];
            }
            // PhotonNetwork.Instantiate creates the prefab by name on every client, owned by the
            // local user.
            var player = PhotonNetwork.Instantiate(PrefabName, genpoint, Quaternion.identity).GetComponent<PlayerController>();
            // AllBuffered makes clients that join later also run these calls on their copy.
            player.photonView.RPC(nameof(player.SetFaceToFace), RpcTarget.AllBuffered, OriginPoint);
            // Passes the force values 225 and 175, the team, and the stored nickname to
            // PlayerController.Setup.
            player.photonView.RPC(nameof(player.Setup), RpcTarget.AllBuffered, 225.0f, 175f, teamType, NickName.Get_Value());
        }

        /// <summary>
        /// NPC生成させる
        /// </summary>
        public void GenerationNPC()
        {
            // Only the master client spawns NPCs, so each seat gets one NPC rather than one per
            // client.
            if (PhotonNetwork.IsMasterClient == false) return;
            
            TeamType[] create_npc_teams = { TeamType.Red, TeamType.White };
            TeamManager tm = FindObjectOfType<TeamManager>();
            foreach (var team in create_npc_teams)
            {
                // NPCs take the member ids left after the human members. For example, with 1 red
                // member, NPCs get ids 1 and 2. With 3 members no NPC is made, and with more than
                // 3 the loop does not run.
                int member_count = tm.Get_TeamMembers(team).Length;
                for (int member_id = member_count; member_id < MaxMemberCount; member_id++)
                {
                    Generation(NPCCharacterName, team, member_id);
                }
            }
        }

        /// <summary>
        /// NPCキャラクターを生成する
        /// </summary>
        /// <param name="npcname"></param>
        /// <param name="team"></param>
        /// <param name="team_number"></param>
        public void Generation(string npcname, TeamType team, int team_number)
        {
            //プレイヤーのスポナー取得
            Vector3 genpoint = Vector3.zero;

            if (team == TeamType.Red)//赤側
            {
                genpoint = Red_GenerationPoint[team_number];
            }
            else if (team == TeamType.White) //白側
            {
                genpoint = White_GenerationPoint[team_number];
            }

            // Spawned from the master client, so the master owns the NPC.
            var npc = PhotonNetwork.Instantiate(npcname, genpoint, Quaternion.identity);
            create_NPC_List.Add(npc);

            //作成したキャラクターの所有権を取得可能に設定
            npc.GetPhotonView().OwnershipTransfer = OwnershipOption.Takeover;

            var character = npc.GetComponent<NPCController>();
            character.photonView.RPC(nameof(character.SetFaceToFace), RpcTarget.AllBuffered, OriginPoint);
            // In NPCController.Setup, 225 and 175 become the maximum and minimum throw force, and
            // team_number becomes the team id.
            character.photonView.RPC(nameof(character.Setup), RpcTarget.AllBuffered, 225.0f, 175f, team, team_number);
        }

        /// <summary>
        /// プレイヤーが退室した際に生成していたキャラクターの所有権を移譲する
        /// </summary>
        /// <param name="otherPlayer"></param>
        public override void OnPlayerLeftRoom(Player otherPlayer)
        {         
            // Only the master claims the orphaned NPCs, so there is a single new controller.
            if (PhotonNetwork.IsMasterClient == false) return;

            //退室したプレイヤーが生成したキャラクターを取得
            var gameobjects = NPC_Of_Player(otherPlayer);
            foreach (var character in gameobjects)
            {
                // RequestOwnership works without the old owner agreeing because each NPC was set
                // to Takeover when spawned.
                character.GetPhotonView().RequestOwnership();
            }
            create_NPC_List.AddRange(gameobjects);
        }


        /// <summary>
        ///  NPC_Characterを入力Player（退室したプレイヤーが所有権を持っているCharacter名を返す）
        /// </summary>
        /// <param name="player"></param>
        private GameObject[] NPC_Of_Player(Player player)
        {
            //退室したコントローラーにを所有権を持ったCharacterを取得
            NPCController[] characters = GameObject.FindObjectsOfType<NPCController>();
            List<GameObject> result = new List<GameObject>();
            foreach (var chara in characters)
            {
                // Matches on the current Controller rather than the original creator, so NPCs
                // already handed over are also found.
                if (player == chara.photonView.Controller)
                {
                    result.Add(chara.gameObject);
                }
            }
            // Empty array when the player controlled no NPC.
            return result.ToArray();
        }


        /// <summary>
        /// 生成したListを管理すhクラス
        /// </summary>
        private List<GameObject> create_NPC_List = new List<GameObject>();
    }
}
