/*
 * Keeps a list of IUpdateMono objects and forwards Unity's FixedUpdate, Update and LateUpdate
 * calls to the matching method of each entry that is non-null and reports IsEnable. Callers add
 * and remove entries; destroying the component empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 同Unity的Update
/// </summary>
public class UpdateSystem : SingletonMono<UpdateSystem>
{
    private List<IUpdateMono> UpdateMonos = new List<IUpdateMono>();
    void Start()
    {

    }


    void FixedUpdate()
    {
        // The count is read on each pass, so an entry added while the loop runs is reached in that
        // same loop.
        for (int i = 0; i < UpdateMonos.Count; i++)
        {
            if (UpdateMonos[i] != null && UpdateMonos[i].IsEnable())
            {
                UpdateMonos[i].FixedUpdateDo();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < UpdateMonos.Count; i++)
        {
            if (UpdateMonos[i] != null && UpdateMonos[i].IsEnable())
            {
                UpdateMonos[i].UpdateDo();
            }
        }
    }

    void LateUpdate()
    {
        for (int i = 0; i < UpdateMonos.Count; i++)
        {
            if (UpdateMonos[i] != null && UpdateMonos[i].IsEnable())
            {
                UpdateMonos[i].LateUpdateDo();
            }
        }
    }

    public void AddUpadteMono(IUpdateMono updateMono)
    {
        // Duplicates are not checked, so an object added twice runs twice per frame.
        UpdateMonos.Add(updateMono);
    }

    public void RemoveMono(IUpdateMono updateMono)
    {
        UpdateMonos.Remove(updateMono);
    }

    private void OnDestroy()
    {
        UpdateMonos.Clear();
    }
}
