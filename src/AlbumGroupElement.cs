/*
 * Builds one page of the album. SetData takes the doge ids for the active scene's stage and clones
 * the prefab under this transform for up to eight of them. It keeps the clones so that RunShowHave
 * can refresh their ownership tint later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;



public class AlbumGroupElement : MonoBehaviour
{
    [SerializeField]
    private RectTransform RectTransformThis;
    [SerializeField]
    private GameObject PrefabAlbumElement;

    private AlbumElement[] AlbumElements;
    private int Page;

    private void Start()
    {

    }

    public void SetData(int page)
    {
        Page = page;
        int start = 8 * Page;
        int end = start + 8;
        var dogeIds = TableStation.Load<DogeTable>().ListStageDogeID(SceneManager.GetActiveScene().buildIndex);

        // Clamps the last page: with 20 ids, page 2 gives start 16 and end 24 clamped to 20, so
        // four entries.
        if (end >= dogeIds.Count)
        {
            end = dogeIds.Count;
        }

        AlbumElements = new AlbumElement[end - start];
        for (int i = start; i < end; i++)
        {
            AlbumElements[i - start] = CloneAlbumElement(dogeIds[i]);
        }
        Destroy(PrefabAlbumElement);
    }

    private AlbumElement CloneAlbumElement(string id)
    {
        var albumElement = Instantiate(PrefabAlbumElement, RectTransformThis).GetComponent<AlbumElement>();
        albumElement.SetData(id);
        return albumElement;
    }

    public void RunShowHave()
    {
        // Requires SetData first, since AlbumElements is unassigned before it runs.
        for (int i = 0; i < AlbumElements.Length; i++)
        {
            AlbumElements[i].CheckShowHave();
        }
    }
}
