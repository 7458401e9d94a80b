/*
 * Spawns an offline match of six characters: the player's chosen model at the first red point, and
 * random NPC prefabs from Resources at the other two red points and all three white points. Each
 * instance is set up with its team, its index within the team and a display name.
 */
using UnityEngine;
using Photon.Pun;

using ThrowingBall;

public class CharacterFactry_Solo : MonoBehaviour
{
    [SerializeField]
    private GameObject Box;
    [SerializeField]
    private string[] NPC_CharacterName;

    /// <summary>
    /// All spawn points lie on a circle of radius 5.5 at height 1. Red uses 180 and ±135 degrees on
    /// the negative x side, and white mirrors them on positive x; 5.5/√2 ≈ 3.89.
    /// </summary>
    const float radius = 5.5f;

    Vector3[] Red_GenerationPoint =
    {
        new Vector3(-1*radius, 1, 0 ),
        new Vector3(-1 * radius / Mathf.Sqrt(2), 1, 1*radius / Mathf.Sqrt(2) ),
        new Vector3(-1 * radius / Mathf.Sqrt(2), 1, -1* radius / Mathf.Sqrt(2 ))
    };

    Vector3[] White_GenerationPoint =
    {
        new Vector3(1*radius, 1, 0 ),
        new Vector3(1*radius / Mathf.Sqrt(2), 1, 1 * radius / Mathf.Sqrt(2) ),
        new Vector3(1*radius / Mathf.Sqrt(2), 1, -1* radius / Mathf.Sqrt(2) )
    };

    public void Create()
    {
        Create_Player();
        CreateNonPlayer();
    }

    private void Create_Player()
    {     
        Prefab_Instantiation("OfflineCharacter/Player/" + MyCharacterModel.Get_Value(), Red_GenerationPoint[0], TeamType.Red, 0, NickName.Get_Value());
    }

    private void CreateNonPlayer()
    {           
        // The loop starts at 1 because red slot 0 is taken by the player.
        for(int i = 1; i < Red_GenerationPoint.Length; i++)
        {
            // Range with int bounds excludes the maximum, so every name can be picked; an empty
            // array would throw.
            string prefab_name = NPC_CharacterName[UnityEngine.Random.Range(0, NPC_CharacterName.Length)];
            Prefab_Instantiation("OfflineCharacter/NPC/" + prefab_name, Red_GenerationPoint[i], TeamType.Red, i, string.Format("NPC{0}", i));
        }

        for (int i = 0; i < White_GenerationPoint.Length; i++) 
        {
            string prefab_name = NPC_CharacterName[UnityEngine.Random.Range(0, NPC_CharacterName.Length)];     
            // The name is offset by one here, giving NPC1 to NPC3, while the red NPCs above are
            // NPC1 and NPC2.
            Prefab_Instantiation("OfflineCharacter/NPC/" + prefab_name, White_GenerationPoint[i], TeamType.White, i, string.Format("NPC{0}", i + 1));  
        }
    }

    private GameObject Prefab_Instantiation(string path, Vector3 generation_pos, TeamType team, int teamid, string name) 
    {
        // Resources.Load returns null for a path that does not exist, and Instantiate then throws.
        GameObject obj = GameObject.Instantiate(
                (GameObject)Resources.Load(path),
                generation_pos,
                Quaternion.identity
        );
        obj.GetComponent<ThisCharacterPropaty>().Setup(team,teamid,name, ThisCharacterPropaty.PlayerType.Player);

        return obj;
    }
}
