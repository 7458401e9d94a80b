/*
 * Builds one CharacterSelectButton per slot from the Inspector arrays, pairing each button with a
 * model name. Clicking a button stores its model name through MyCharacterModel, dims the other
 * buttons and shows the chosen button's sprite in the preview image. The button matching the
 * stored model starts highlighted. Canvas_SetActive hides or shows the canvas without disabling
 * the object.
 */
using UnityEngine;
using UnityEngine.UI;

using Photon.Pun;
using Photon.Realtime;

public class CharacterSelectController : MonoBehaviour
{
    [SerializeField]
    private Button[] selectButtons = new Button[5];
    [SerializeField]
    private string[] modelNames = new string[5];

    [SerializeField]
    private Sprite[] sprites_Model = new Sprite[5];

    private CharacterSelectButton[] characterSelectButtons = new CharacterSelectButton[5];

    [SerializeField]
    private Image character_Display;

    private Canvas characterSelectCanvas;

    void Start()
    {
        characterSelectCanvas = GetComponent<Canvas>();

        // The loop length comes from the fixed array of five, so modelNames and selectButtons each
        // need at least five entries.
        for(int i = 0; i < characterSelectButtons.Length; i++) {
            characterSelectButtons[i] = new CharacterSelectButton(
                modelNames[i],
                selectButtons[i],
                selectButtons,
                MyCharacterModel.Get_Value(),
                character_Display
            );
        }
    }

    public void Canvas_SetActive(bool is_active) {
        characterSelectCanvas.enabled = is_active;
    }

    public class CharacterSelectButton
    {
        string model_Name;

        Image myCharacterDisplay;

        Button this_SelectButton;
        Button[] seleclt_Buttons;

        readonly Color On_Color = new Color(1, 1, 1);
        readonly Color Off_Color = new Color(0.3f, 0.3f, 0.3f);

        public CharacterSelectButton(string model_name, Button select_button, Button[] select_buttons, string now_modelname, Image mycharacter_display) {
            model_Name = model_name;
            myCharacterDisplay = mycharacter_display;

            this_SelectButton = select_button;
            seleclt_Buttons = select_buttons;

            // This highlights the initial selection without writing it back to MyCharacterModel.
            if (model_name == now_modelname) {
                buttonStateUpdate();
            }

            // The lambda captures this wrapper, so a click runs Invoke on the instance created
            // here.
            this_SelectButton.onClick.AddListener(() => {
                Invoke();
            });
        }

        //他のスクリプトからボタン推された状態にする
        public void Invoke() {
            MyCharacterModel.Set_Value(model_Name);
            buttonStateUpdate();
        }

        public string ModelName { get { return model_Name; } }

        private void buttonStateUpdate() {
            // Every button in the shared array is recoloured: this one at full brightness and the
            // rest at 30 percent.
            foreach (Button button in seleclt_Buttons) {
                if (button == this_SelectButton) {
                    button.GetComponent<Image>().color = On_Color;
                    myCharacterDisplay.sprite = this_SelectButton.GetComponent<Image>().sprite;
                }
                else {
                    button.GetComponent<Image>().color = Off_Color;
                }
            }
        }

        public Sprite GetSprite() { 
            return this_SelectButton.GetComponent<Image>().sprite;
        }
    }
}
