// The solo scene's prefabs (SCENES-throwing.md §2.3), that CharacterFactry_Solo takes from Resources: the player's
// character and the NPC. Their balls and name labels are the online game's (ThrowingPrefabs).
using ThrowingBall;
using UnityEngine;

namespace Host.Scenes
{
    public static class SoloPrefabs
    {
        /// <summary>"OfflineCharacter/Player/" + model: the player, with its own (untagged) camera and a label for its name and count.</summary>
        public static GameObject OfflinePlayer(string model, GameObject redBall, GameObject whiteBall) => Engine.Asset(() =>
        {
            var go = B.Go(model);
            var cam = B.Go("Camera", go);
            cam.transform.localPosition = new Vector3(0, 2, -3);
            cam.AddComponent<Camera>();
            var label = ThrowingPrefabs.Label(go, "Name", "Counter");
            B.Add<Character_Solo>(go, ("text_NickName", label[0]), ("text_CountText", label[1]));
            B.Add<ThisCharacterPropaty>(go);
            B.Add<BallThrow>(go, ("RedBall", redBall), ("WhiteBall", whiteBall), ("is_BigTrail", true));
            return go;
        });

        /// <summary>"OfflineCharacter/NPC/" + name: an NPC that throws by itself, labelled "CPU".</summary>
        public static GameObject OfflineNPC(string name, GameObject redBall, GameObject whiteBall) => Engine.Asset(() =>
        {
            var go = B.Go(name);
            B.Add<NPCController_Solo>(go, ("text_PlayerName", ThrowingPrefabs.Label(go, "Name")[0]));
            B.Add<ThisCharacterPropaty>(go);
            B.Add<BallThrow>(go, ("RedBall", redBall), ("WhiteBall", whiteBall), ("is_BigTrail", true));
            return go;
        });
    }
}
