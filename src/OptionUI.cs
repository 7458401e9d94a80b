/*
 * Keeps the chosen character name in a static field, loading it from saved data in Start (default
 * "Ordinary") and saving it whenever CharacterButton is called. Each button whose GameObject name
 * matches the choice is tinted cyan, and the rest grey. A pick also calls titleUI.ChangeSprite.
 */
using BayatGames.SaveGameFree;
using System;
using UnityEngine;
using UnityEngine.UI;

public class OptionUI : MonoBehaviour
{
    const string charaSave = "Chara";

    [SerializeField] TitleUI titleUI = default;
    [SerializeField] GameObject musicButton = default;
    [SerializeField] Canvas Canvas = default;

    [SerializeField] Image[] charaButton = null;

    /// <summary>
    /// Static, so the current choice is reachable without an OptionUI reference.
    /// </summary>
    public static string Object;

    void Start()
    {
        Object = SaveGame.Load<string>(charaSave, "Ordinary");

        for (int i = 0; i < charaButton.Length; i++)
        {
            charaButton[i].color = new Color(127f / 255f, 127f / 255f, 127f / 255f);

            if (charaButton[i].name == Object)
            {
                charaButton[i].color = new Color(0f, 1f, 1f);
            }
        }
    }

    void Update()
    {
    }

    public void OptionBack()
    {
        // Hides this object's own canvas and re-enables the serialized Canvas field, switching
        // back to that screen.
        GetComponent<Canvas>().enabled = false;
        Canvas.enabled = true;

        musicButton.SetActive(true);
    }

    public void CharacterButton(string obj)
    {
        Object = obj;
        titleUI.ChangeSprite();

        for (int i = 0; i < charaButton.Length; i++)
        {
            charaButton[i].color = new Color(127f / 255f, 127f / 255f, 127f / 255f);

            if (charaButton[i].name == Object)
            {
                charaButton[i].color = new Color(0f, 1f, 1f);
            }
        }

        SaveGame.Save<string>(charaSave, obj);
    }
}
