/*
 * Shows the avatar URLs held by AvatarChooseLoading as a paged grid of square thumbnails and lets
 * the player pick one for the profile. Once the panel's Tweener reports it is shown, LookForPhotos
 * sizes the grid. It then either asks AvatarChooseLoading to fetch the list or schedules item
 * creation and image loading. Thumbnails load one at a time: SetPicture hands a URL to an item's
 * PictureLoader and sets loadingImage, and OnPictureLoaded or OnPictureFailed clears it and
 * schedules the next SetPicture. Update watches the scroll position so that loading jumps to the
 * first item of the page in view.
 */
using UnityEngine;
using System.Collections.Generic;
using TELVOVIO;
using TELVOVIO.Engine;
using TELVOVIO.ClanOfTheCloud;
using LitJson;

public class AvatarChoose : BaseMonoBehaviour
{
    /// <summary>
    /// A page holds 3 columns of 4, so 12 items; GetItemsByPage and OnChangePage use this product
    /// as the page size.
    /// </summary>
    protected int nbPhotosByColumn = 4;
    protected int nbColumnsByPage = 3;

    public int indexPage;
    protected int indexDirs;

    public bool loadingFiles = true;
    public bool affichageStarted = false;

    public List<GameObject> items;

    public int indexCreation = 0;
    /// <summary>
    /// The next position in files and items that SetPicture will try; OnChangePage moves it to a
    /// page start, and SetPicture wraps it to 0 while thumbnails are still pending.
    /// </summary>
    public int indexAffichage = 0;
    /// <summary>
    /// Counts created items whose picture has neither loaded nor failed yet. CreateImage adds one
    /// and each picture callback subtracts one; while it is above zero, creation and SetPicture
    /// keep rescheduling.
    /// </summary>
    public int nbNonAffichees = 0;

    public GameObject scrollView;
    public GameObject prefabItemList;
    public GameObject lblAucuneImage;
    public UIButton btnValidate;

    /// <summary>
    /// True while one PictureLoader is fetching; it gates SetPicture, UpdateAffichageImages and
    /// CreateImage so only one thumbnail loads at a time.
    /// </summary>
    public bool loadingImage = false;

    public GameObject selectedImage;

    public Profile profile;

    public UIWidget scrollbar;

    public Transform scrollCarret;

    private void Start()
    {
        lblAucuneImage.SetActive(false);
        prefabItemList.SetActive(false);
        prefabItemList.transform.parent = this.transform;
        btnValidate.isEnabled = false;
        // LookForPhotos runs when the show tween completes, and it clears this callback list
        // itself, so it runs once per registration.
        gameObject.GetComponent<Tweener>().callbackOnShown.Add(new EventDelegate(LookForPhotos));
    }

    private void OnEnable()
    {
        // If the panel was disabled mid-load, this steps back to the item whose URL was last
        // assigned and restarts the SetPicture chain from there.
        if (loadingImage)
        {
            indexAffichage--;
            SetPicture();            
        }
    }

    public void OnClickImage(GameObject item)
    {
        // The try swallows failures such as an item with no UISprite child, in which case the
        // method stops at the failing step.
        try
        {
            if (selectedImage != null)
            {
                // Turns off the highlight sprite of the previous choice so only one item shows as
                // selected.
                selectedImage.GetComponentInChildren<UISprite>().enabled = false;
            }

            selectedImage = item;
            selectedImage.GetComponentInChildren<UISprite>().enabled = true;
            btnValidate.isEnabled = true;
        }
        catch (System.Exception)
        {
            // Nothing
        }
    }

    public void LookForPhotos()
    {
        UIGrid grid = scrollView.GetComponent<UIGrid>();
        // Cell size is the panel width divided by 3.16; for example, a 632-wide panel gives
        // 200-pixel square cells, and CreateImage uses the same formula for each item.
        grid.cellWidth = grid.cellHeight = (int) (scrollView.GetComponent<UIPanel>().width / 3.16f);
        float texMoveX = - grid.cellWidth;
        scrollView.transform.localPosition = new Vector3(texMoveX, scrollView.transform.localPosition.y, scrollView.transform.localPosition.z);
        gameObject.GetComponent<Tweener>().callbackOnShown.Clear();
        loadingImage = false;
        loadingFiles = false;
        // With no URLs yet, the fetch is started and this method returns; the fetch's success
        // callback calls LookForPhotos again when this component sits under the
        // AvatarChooseLoading object.
        if (AvatarChooseLoading.Instance.files.Count <= 0)
        {
            AvatarChooseLoading.StartPreloadAvatars();
            return;
        }
        else if (AvatarChooseLoading.Instance.files.Count > 0)
        {
            // The two short delays set the order: items are created first, then SetPicture starts
            // loading into them.
            Invoke("UpdateAffichageImages", 0.01f);
            Invoke("SetPicture", 0.02f);
        }

        lblAucuneImage.SetActive(AvatarChooseLoading.Instance.files.Count <= 0);
    }

    void Update()
    {

        // Permet de checker le défilement
        int newIndexPage = GetIndexPage();
        // Scrolling to another page resets indexAffichage so the visible page's thumbnails load
        // next.
        if (newIndexPage != indexPage)
        {
            indexPage = newIndexPage;
            OnChangePage();
        }
    }

    private void UpdateAffichageImages()
    {
        if (items == null || items.Count == 0)
        {
            items = new List<GameObject>();
        }

        // Creation waits while a picture is loading, polling every 0.05 s.
        if (loadingImage)
        {
            Invoke("UpdateAffichageImages", 0.05f);
            return;
        }

        // Each pass creates items only for files added since the last pass, because indexCreation
        // persists across calls.
        while (AvatarChooseLoading.Instance.files.Count > 0 &&
               indexCreation < AvatarChooseLoading.Instance.files.Count)
        {
            string file = AvatarChooseLoading.Instance.files[indexCreation];
            indexCreation++;
            CreateImage(file);
        }
        scrollView.GetComponent<UIGrid>().Reposition();

        // Reschedules itself while thumbnails are pending, so URLs appended to files later still
        // get items.
        if (nbNonAffichees > 0)
        {
            Invoke("UpdateAffichageImages", 0.05f);            
        }
    }

    public int GetIndexPage()
    {
        // The page is floor(|x + 140| / 420) of the scroll view's local x; for example, x = -1000
        // gives 860 / 420 = 2.05, page 2, and x = -140 gives page 0.
        return Mathf.FloorToInt(Mathf.Abs((scrollView.transform.localPosition.x + 140) / 420)); // attention, codé en dur (140 et 420)
    }

    public void OnChangePage(int page = -1)
    {
        // -1 means the page last computed by Update; for example, page 2 moves indexAffichage to 3
        // * 4 * 2 = 24.
        if (page == -1) page = indexPage;

        indexAffichage = nbColumnsByPage * nbPhotosByColumn * page;
    }

    public void EnableItems(List<GameObject> _items, bool enable)
    {
        for (int i = 0; i < _items.Count; ++i)
        {
            _items[i].SetActive(enable);
        }
    }

    public List<GameObject> GetItemsByPage(int page)
    {
        List<GameObject> pageItems = new List<GameObject>();

        // A negative page yields an empty list.
        if (page < 0)
        {
            return pageItems;
        }

        int prevPageIndex = nbColumnsByPage * nbPhotosByColumn * page;
        // Takes up to 12 items from the page start, stopping at the end of items; for example,
        // page 1 with 20 items returns items 12 to 19.
        for (int i = prevPageIndex; i < prevPageIndex + (nbColumnsByPage * nbPhotosByColumn) && i < items.Count; ++i)
        {
            pageItems.Add(items[i]);
        }

        return pageItems;
    }

    public void SetPicture()
    {
        // Past the last item or file, the index wraps to 0 and retries while thumbnails remain
        // pending; otherwise the chain ends here.
        if (items.Count <= indexAffichage ||
            AvatarChooseLoading.Instance.files.Count <= indexAffichage)
        {
            if (nbNonAffichees > 0 )
            {
                indexAffichage = 0;
                Invoke("SetPicture", 0.01f);
            }
           
            return;
        }
        string file = AvatarChooseLoading.Instance.files[indexAffichage];
        GameObject item = items[indexAffichage];
        indexAffichage++;


        // An item that already has a URL has loaded or is loading, so it is skipped and the next
        // index is tried shortly after.
        if (item.GetComponentInChildren<PictureLoader>().pictureUrl != string.Empty)
        {
            Invoke("SetPicture", 0.01f);
            return;
        }
        loadingImage = true;
        // loadingImage stays true until OnPictureLoaded or OnPictureFailed clears it.
        item.GetComponentInChildren<PictureLoader>().pictureUrl = file;
    }

    public void CreateImage(string file)
    {
        // No item is made while a picture is loading.
        if (loadingImage)
        {
            return;
        }
        GameObject newItem = Instantiate(prefabItemList) as GameObject;

        newItem.transform.parent = scrollView.transform;
        // Setting transform.parent keeps the world scale, so the local scale is reset to one.
        newItem.transform.localScale = Vector3.one;

        newItem.SetActive(true);
        UIWidget widget = newItem.GetComponent<UIWidget>();
        // Uses the same width / 3.16 size as the grid cells, so each item fills a square cell.
        int gridSize = (int)(scrollView.GetComponent<UIPanel>().width/3.16f);
        newItem.GetComponent<UIWidget>().height = gridSize;
        widget.width = gridSize;
        items.Add(newItem);

        // On vérifie sur l'image que l'on est en train de créer n'est pas l'image choisie
        if (AccountManager.Instance.userAccount.avatar == file)
        {
            try
            {
                newItem.GetComponentInChildren<UISprite>().enabled = true;
            }
            catch (System.Exception)
            {
                // Nothing
            }
            // The current avatar is preselected and highlighted, but btnValidate stays disabled
            // until OnClickImage runs.
            selectedImage = newItem;
        }
        // Each created item counts as pending until its picture callback fires.
        nbNonAffichees += 1;
    }

    public void OnChooseAvatar()
    {
        Close();
        // The chosen avatar is the URL stored on the selected item's PictureLoader.
        profile.SetAvatar(selectedImage.GetComponentInChildren<PictureLoader>().pictureUrl);
    }

    public void OnPictureLoaded(GameObject item)
    {
        // Drops the pending count, frees the single loading slot, hides the item's TweenRotation
        // object and continues the chain while items remain.
        nbNonAffichees -= 1;
        loadingImage = false;
        item.GetComponentInChildren<TweenRotation>().gameObject.SetActive(false);
        if (nbNonAffichees > 0)
        {
            Invoke("SetPicture", 0.01f);
        }
    }

    // Méthodes appelés en callback par pictureLoader lorsque l'image a finie de charger
    public void OnPictureFailed(GameObject item)
    {
        // A failure is counted like a success, so the pending count still reaches zero and the
        // chain stops.
        nbNonAffichees -= 1;
        loadingImage = false;
        item.GetComponentInChildren<TweenRotation>().gameObject.SetActive(false);
        if (nbNonAffichees > 0)
        {
            Invoke("SetPicture", 0.01f);
        }
    }

    public void Close()
    {
        AndroidKeysManager.RemoveMethod(Close);
        profile.SwitchProfilePanel();
        GetComponent<Tweener>().Hide(false);
        // Once the hide tween finishes, the widget's alpha is forced to 0.
        GetComponent<Tweener>().callbackOnHidden.Add(new EventDelegate(delegate()
            {
                GetComponent<UIWidget>().alpha = 0;
            }));
    }
}
