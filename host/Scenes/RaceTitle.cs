// The race program's "Title" scene (SCENES-race.md §2).
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
    static class RaceTitle
    {
        public static void Build()
        {
            B.Go("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            var se = B.Go("SE").AddComponent<AudioSource>();
            se.clip = B.Clip("select", 0.3f);

            // the licence prompt: LicenceAcseptManager adds the Yes/No listeners itself
            var licence = B.Go("LicenceCanvas", ui: true);
            var canvas = licence.AddComponent<Canvas>();
            var yes = B.Button("Yes", licence);
            var no = B.Button("No", licence);
            B.Add<LicenceAcseptManager>(licence, ("LicenceCanvas", canvas), ("Y_Btn", yes), ("N_Btn", no), ("selectSE", se));
        }
    }
}
