// The tug of war's prefabs and templates (SCENES-race.md §4.1 "Resources" and "Templates"), and the
// stand-in for a body's renderer, which shows where a character, the rope or a spectator stands.
using System.Globalization;
using Photon.Pun;
using TMPro;
using UnityEngine;
using Host.Scenes;

namespace Host.Prefabs
{
    /// <summary>A drawn body (the model's renderer): the screen shows its x.</summary>
    public sealed class Model : Renderer
    {
        public string Describe() => "[model] x " + (System.MathF.Round(transform.position.x, 1) + 0f).ToString("0.0", CultureInfo.InvariantCulture);
    }

    static class TugPrefabs
    {
        /// <summary>An effect: particles that play for a while, then destroy their object.</summary>
        public static GameObject Effect(string name, float duration, bool network = false) => Engine.Asset(() =>
        {
            var go = B.Go(name);
            B.Add<ParticleSystem>(go, ("duration", duration));
            go.AddComponent<CFX_AutoDestructShuriken>();
            if (network) go.AddComponent<PhotonView>();
            return go;
        });

        /// <summary>The player's character, shared with the race (§3.1): in the tug CharacterCon and HeartRateController act.</summary>
        public static GameObject Character(string name, GameObject move, GameObject push, GameObject cracker) => Engine.Asset(() =>
        {
            var go = B.Go(name);
            go.AddComponent<Model>();
            B.Add<RunApplicationService>(go, ("Run_AudioClip", B.Clip("run", 0.3f)), ("PushEffect", push), ("Run_Effect", move));
            go.AddComponent<Character_Progress>();
            go.AddComponent<HeartrateRunnerController>();
            go.AddComponent<HeartRateController>();
            var con = B.Add<CharacterCon>(go, ("paper_clacker", cracker), ("pusheffect", push), ("moveEffect", move));
            con.run = B.Clip("run", 0.3f); con.goal = B.Clip("goal", 2); con.fail = B.Clip("fail", 1);
            go.AddComponent<PhotonView>();
            go.AddComponent<Animator>();
            return go;
        });

        /// <summary>The CPU that pulls by itself.</summary>
        public static GameObject Cpu(GameObject move) => Engine.Asset(() =>
        {
            var go = B.Go("CPU");
            go.AddComponent<Model>();
            var cpu = B.Add<CPUCon>(go, ("MoveEffect", move));
            cpu.fail = B.Clip("fail", 1);
            go.AddComponent<Animator>();
            return go;
        });

        /// <summary>The name tag over a player: a world canvas, and the text put in it.</summary>
        public static void RegisterNameTag()
        {
            Resources.Register("MyNameTextCanvas", Engine.Asset(() => { var go = B.Go("MyNameTextCanvas", ui: true); go.AddComponent<Canvas>(); return go; }));
            Resources.Register("MyNameText", Engine.Asset(() => { var go = B.Go("MyNameText", ui: true); go.AddComponent<TextMeshProUGUI>(); return go; }));
        }
    }
}
