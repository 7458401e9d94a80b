/*
 * Looks up characters in the scene by their Photon owner. One lookup returns a PlayerController
 * owned by the given player, the other returns every NPCController that player owns. Both scan all
 * active objects of the type on every call, so they are not meant for per-frame use.
 */
using System.Collections.Generic;
using UnityEngine;
using ThrowingBall;
using Photon.Pun;
using Photon.Realtime;

namespace ThrowingBall
{
    /// <summary>
    /// キャラクターのリストなどはここで行う
    /// シーン内に配置する
    /// </summary>
    public class InternetObjectManager : MonoBehaviour
    {
        /// <summary>
        /// Playerキャラクター取得
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        public PlayerController Get_Character(Player owner)
        {
            // FindObjectsOfType skips inactive objects and has no fixed order, so if several
            // controllers match, which one is returned is not defined.
            var controllers = GameObject.FindObjectsOfType<PlayerController>();
            foreach (var controller in controllers)
            {
                if (controller.photonView.Owner == owner)
                {
                    return controller;
                }
            }

            // null means the player has no active character.
            return null;
        }

        /// <summary>
        /// npc_character取得
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        public NPCController[] Get_NPCCharacters(Player owner)
        {
            NPCController[] npcControllers = GameObject.FindObjectsOfType<NPCController>();

            List<NPCController> controllers = new List<NPCController>();

            foreach (var npcController in npcControllers)
            {
                // Compares Owner, which can differ from Controller after ownership changes.
                if (npcController.photonView.Owner == owner)
                {
                    controllers.Add(npcController);
                }
            }

            // Empty array when nothing matches.
            return controllers.ToArray();
        }
    }
}
