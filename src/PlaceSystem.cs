using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The 15 dog slots of the board. A slot holds one child of its own, so a slot with more than one
/// child holds a dog, and that dog is child 0 (dogs are set as first sibling). Unlocked slots are
/// active: 4 at level 1 and one more per level, at most 15; locked slots are inactive.
/// </summary>
public class PlaceSystem : SingletonMono<PlaceSystem>
{
    public List<Transform> TransformsDogePlaces = new List<Transform>();

    /// <summary>
    /// Half size of a slot's drop box (Doge.IsEnter), before the slot group's scale.
    /// </summary>
    public float RectRange = 0.8f;

    private const int PLACE_BASE = 4;
    private const int PLACE_MAX = 15;

    private int PlaceCount = PLACE_BASE;

    /// <summary>
    /// Unlocked slots without a dog, in slot order. A new list on every read.
    /// </summary>
    public List<Transform> EmptyDogePlaces
    {
        get
        {
            var places = new List<Transform>();
            for (int i = 0; i < UnlockedCount; i++)
            {
                if (GetDoge(TransformsDogePlaces[i]) == null)
                {
                    places.Add(TransformsDogePlaces[i]);
                }
            }
            return places;
        }
    }

    private int UnlockedCount => Mathf.Min(PlaceCount, TransformsDogePlaces.Count);

    /// <summary>
    /// Level 1 opens 4 slots, each level above it one more, up to 15.
    /// </summary>
    public void DefaultPlace()
    {
        PlaceCount = Mathf.Min(PLACE_BASE + Singleton<PlayerDataSystem>.Instance.GetLevel() - 1, PLACE_MAX);
        RefreshPlace();
    }

    public void AddPlace()
    {
        PlaceCount = Mathf.Min(PlaceCount + 1, PLACE_MAX);
        RefreshPlace();
    }

    private void RefreshPlace()
    {
        for (int i = 0; i < TransformsDogePlaces.Count; i++)
        {
            TransformsDogePlaces[i].gameObject.SetActive(i < PlaceCount);
        }
    }

    public bool IsFull()
    {
        return EmptyDogePlaces.Count <= 0;
    }

    /// <summary>
    /// True when at most one dog is on the board, racing and boxed dogs included.
    /// </summary>
    public bool IsLast()
    {
        int count = 0;
        for (int i = 0; i < TransformsDogePlaces.Count; i++)
        {
            if (GetDoge(TransformsDogePlaces[i]) != null)
            {
                count++;
            }
        }
        return count <= 1;
    }

    public void SetLevel(Transform place, int level)
    {
        place.GetComponent<DogePlace>().SetLevel(level);
    }

    /// <summary>
    /// Lights the other slots whose dog has the same id and can fuse.
    /// </summary>
    public void ShowSameIDPlace(Doge doge)
    {
        for (int i = 0; i < UnlockedCount; i++)
        {
            var place = TransformsDogePlaces[i];
            if (place == doge.transform.parent)
            {
                continue;
            }

            var other = GetDoge(place);
            if (other != null && other.CanFuse && other.ID == doge.ID)
            {
                place.GetComponent<DogePlace>().ShowSameDogeIDPlace();
            }
        }
    }

    public void CancleSameIDPlace()
    {
        for (int i = 0; i < TransformsDogePlaces.Count; i++)
        {
            TransformsDogePlaces[i].GetComponent<DogePlace>().CancelSameDogeIDPlace();
        }
    }

    public void ShowShowBackTipsPlace(Transform place, bool show)
    {
        place.GetComponent<DogePlace>().ShowBackTips(show);
    }

    /// <summary>
    /// The highest-level dog that is neither racing nor boxed, or null.
    /// </summary>
    public Doge GetMaxLvDoge()
    {
        Doge max = null;
        int maxLevel = int.MinValue;
        for (int i = 0; i < TransformsDogePlaces.Count; i++)
        {
            var doge = GetDoge(TransformsDogePlaces[i]);
            if (doge == null || doge.IsOnRace || doge.IsBoxing)
            {
                continue;
            }

            int level = TableStation.Load<DogeTable>().Level(doge.ID);
            if (level > maxLevel)
            {
                maxLevel = level;
                max = doge;
            }
        }
        return max;
    }

    /// <summary>
    /// The first racing dog in slot order, or null.
    /// </summary>
    public Doge GetOnReaceDoge()
    {
        for (int i = 0; i < TransformsDogePlaces.Count; i++)
        {
            var doge = GetDoge(TransformsDogePlaces[i]);
            if (doge != null && doge.IsOnRace)
            {
                return doge;
            }
        }
        return null;
    }

    /// <summary>
    /// Writes every slot's dog, or an empty state, into the save data (the caller saves), so that
    /// racers and moved dogs come back where they are now.
    /// </summary>
    public void CheckPlace()
    {
        int count = Mathf.Min(TransformsDogePlaces.Count, Singleton<PlayerDataSystem>.Instance.GetDogePlaceStateCount());
        for (int i = 0; i < count; i++)
        {
            var doge = GetDoge(TransformsDogePlaces[i]);
            Singleton<PlayerDataSystem>.Instance.SetDogePlaceState(i, doge != null ? doge.GetClonePlaceState() : new DogePlaceState());
        }
    }

    private Doge GetDoge(Transform place)
    {
        if (place.childCount <= 1)
        {
            return null;
        }
        return place.GetChild(0).GetComponent<Doge>();
    }
}
