/*
 * Keeps a list of the CharacterContainerChild components found on this object's direct children.
 * The list is exposed by index, count, array copy and enumeration.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CharacterContainer : MonoBehaviour, IEnumerable<CharacterContainerChild>
{
    List<CharacterContainerChild> character_List = new List<CharacterContainerChild>();

    public CharacterContainerChild[] Children { get { return character_List.ToArray(); } }
    public CharacterContainerChild this[int index] { get { return character_List[index]; } }
    public int Count { get { return character_List.Count; } }

    private void OnTransformChildrenChanged()
    {
        // The list is rebuilt from scratch on every child change, so its order follows the
        // hierarchy. A child without the component still adds an entry.
        character_List.Clear();

        foreach (Transform trans in transform)
        {
            character_List.Add(trans.GetComponent<CharacterContainerChild>());
        }
    }

    public IEnumerator<CharacterContainerChild> GetEnumerator()
    {
        return character_List.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
