/*
 * Gives dwell-to-click UI elements their hover signals. Each frame it raycasts the UI at the mouse
 * position. The registered element on the topmost hit gets OnMouce and every other registered
 * element gets OutMouce; with no hits, all of them get OutMouce. Elements register themselves
 * through Add_SliderButtonList.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using System.Collections.Generic;

public class RaycastofUI : MonoBehaviour
{
    private List<IRaycastDwellUI> sliderButtons = new List<IRaycastDwellUI>();

    private void Update()
    {
        RaycastResult[] ray = Get_RaycastResult();
        if (ray.Length == 0)
        {
            All_OutMouse(sliderButtons.ToArray());
            return;
        }

        // Only the first, topmost result is checked; if that object has no SliderButton, dwell is
        // null and every registered element receives OutMouce.
        IRaycastDwellUI dwell = ray[0].gameObject.GetComponent<SliderButton>();

        foreach(IRaycastDwellUI ui in sliderButtons)
        {
            if (ui == dwell) ui.OnMouce();
            else ui.OutMouce();
        }
    }

    private void All_OutMouse(IRaycastDwellUI[] dwellUIs)
    {
        foreach(IRaycastDwellUI ui in dwellUIs)
        {
            ui.OutMouce();
        }
    }

    private RaycastResult[] Get_RaycastResult()
    {
        var pointerdata = new PointerEventData(EventSystem.current);
        var result = new List<RaycastResult>();

        pointerdata.position = Input.mousePosition;
        EventSystem.current.RaycastAll(pointerdata, result);

        // Logs a comma-joined list of hit object names on every frame that hits anything.
        string outtext = "";
        foreach (RaycastResult ray in result)
        {
            outtext += ray.gameObject.name + ",";
        }
        if (outtext != "") Debug.Log(outtext);

        return result.ToArray();
    }

    public void Add_SliderButtonList(IRaycastDwellUI dwellUI)
    {
        sliderButtons.Add(dwellUI);
    }
}
