/*
 * Spawns the player's chosen character and one random CPU runner for an offline race, then
 * connects the player's runner to the push button and mouse input.
 */
using UnityEngine;

public class RunnerFactry_Offline : MonoBehaviour, ICharacterFactory
{
    [SerializeField] GameObject[] offlineCPU;

    readonly private Vector3 Player_GenerationPos = new Vector3(-46.0f, 0.3f, -68.2f);

    readonly private Vector3 CPU_GenerationPos = new Vector3(-46.0f, 0.3f, -90.7f);

    private GameObject my_Character;

    public void GenerationCharacter(RaceType raceType)
    {
        RunnerPushButton runnerPushButton = FindObjectOfType<RunnerPushButton>();

        // The prefab is loaded by name from the Resources Character folder, so OptionUI.Object
        // must name a prefab there.
        var my_Runner = Instantiate(Resources.Load("Character/" + OptionUI.Object) as GameObject, Player_GenerationPos, Quaternion.identity);

        my_Character = my_Runner;

        runnerPushButton.RunApplication = my_Runner.GetComponent<RunApplicationService>();
        FindObjectOfType<MouseMove.RunGame_MouseMoveAction>().Setup(my_Runner.GetComponent<RunApplicationService>());

        // The integer overload excludes the maximum, giving an index from 0 to Length minus 1.
        int random = Random.Range(0,offlineCPU.Length);

        Instantiate(offlineCPU[random], CPU_GenerationPos, Quaternion.identity);
    }

    public GameObject Get_MyCharacter()
    {
        return this.my_Character;
    }
}
