/*
 * Abstract base for the step-count pickers. Subclasses build the starting StepNumber in
 * Setup_StepNumber and change it through Up and Down. Assigning StepNumber pushes the new value to
 * the scene's StepDisplay, finding it first if needed.
 */
using UnityEngine;
using Photon.Pun;

public abstract class BaseStepNumber_ToGoal : MonoBehaviourPunCallbacks
{
    protected StepNumber stepNumber;
    protected StepDisplay stepDisplay;

    protected abstract void Setup_StepNumber();

    public abstract void Up();

    public abstract void Down();

    public StepNumber StepNumber
    {
        get => stepNumber;
        set
        {
            stepNumber = value;
            // Start calls Setup_StepNumber before it looks up stepDisplay, so the setter may run
            // first and has to find the display itself.
            if (stepDisplay == null)
            {
                stepDisplay = FindObjectOfType<StepDisplay>();
            }
            stepDisplay.DisplayUpdate(stepNumber.Value.ToString());
        }
    }

    private void Start()
    {
        Setup_StepNumber();
        stepDisplay = FindObjectOfType<StepDisplay>();
    }
}
