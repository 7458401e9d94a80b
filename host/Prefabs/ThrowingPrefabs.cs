// The throwing-ball program's prefabs (SCENES-throwing.md §2.2, §2.5), shared by its scenes: the red and white
// balls that every BallThrow throws, a character's name label, and the online characters and NPC that
// PhotonNetwork.Instantiate takes from Resources.
using Photon.Pun;
using ThrowingBall;
using TMPro;
using UnityEngine;

namespace Host.Scenes
{
    public static class ThrowingPrefabs
    {
        /// <summary>A ball: Ball with its throw sound, AudioSource, Shot, Rigidbody, SphereCollider and TrailRenderer.</summary>
        public static GameObject Ball(string name) => Engine.Asset(() =>
        {
            var go = B.Go(name);
            go.AddComponent<AudioSource>();
            B.Add<ThrowingBall.Ball>(go, ("se_Throw", B.Clip("throw", 0.5f)));
            go.AddComponent<Shot>();
            go.AddComponent<Rigidbody>();
            B.Add<SphereCollider>(go, ("radius", 0.06f));
            go.AddComponent<TrailRenderer>();
            return go;
        });

        public static GameObject RedBall() => Ball("ThrowingBall_Red");
        public static GameObject WhiteBall() => Ball("ThrowingBall_White");

        /// <summary>A world-space canvas "Label" above the character, with one text per name given.</summary>
        public static TextMeshProUGUI[] Label(GameObject character, params string[] texts)
        {
            var label = B.Go("Label", character, ui: true);
            label.transform.localPosition = new Vector3(0, 2.5f, 0);
            label.AddComponent<Canvas>();
            var result = new TextMeshProUGUI[texts.Length];
            for (int i = 0; i < texts.Length; i++) result[i] = B.Go(texts[i], label, ui: true).AddComponent<TextMeshProUGUI>();
            return result;
        }

        /// <summary>"OnlineCharacter/Hero/" + model: a player's character, with its own (untagged) camera.</summary>
        public static GameObject OnlineHero(string model, GameObject redBall, GameObject whiteBall) => Engine.Asset(() =>
        {
            var go = B.Go(model);
            go.AddComponent<PhotonView>();
            var cam = B.Go("Camera", go);
            cam.transform.localPosition = new Vector3(0, 2, -3);
            var label = Label(go, "Name", "Counter");
            B.Add<PlayerController>(go, ("characterName", label[0]), ("counter_Text", label[1]), ("characterCamera", cam.AddComponent<Camera>()));
            B.Add<ThisCharacterPropaty>(go);
            B.Add<BallThrow>(go, ("RedBall", redBall), ("WhiteBall", whiteBall), ("is_BigTrail", true));
            go.AddComponent<Animator>();
            go.AddComponent<CharacterContainerChild>();
            return go;
        });

        /// <summary>"OnlineCharacter/NPC/" + name: an NPC that throws and hops by itself (a body that stands on the field).</summary>
        public static GameObject OnlineNPC(string name, GameObject redBall, GameObject whiteBall) => Engine.Asset(() =>
        {
            var go = B.Go(name);
            go.AddComponent<PhotonView>();
            B.Add<NPCController>(go, ("characterName", Label(go, "Name")[0]));
            B.Add<ThisCharacterPropaty>(go);
            B.Add<BallThrow>(go, ("RedBall", redBall), ("WhiteBall", whiteBall), ("is_BigTrail", true));
            go.AddComponent<Rigidbody>();
            go.AddComponent<CapsuleCollider>();
            go.AddComponent<CharacterContainerChild>();
            return go;
        });
    }
}
