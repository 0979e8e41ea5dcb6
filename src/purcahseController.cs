/*
 * Runs the store screen for avatars and balls. Each store object's children are pages, shown one
 * at a time, and each page carries an itemInfo with an id, type and price. Page labels show the
 * price for unowned items and "Used" or "Not used" for owned ones, based on the item status and
 * last-used values in PrefsManager. Buying deducts from SaveData coins and saves, and buying or
 * reselecting an item sets AppController's current avatar or ball id.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class purcahseController : MonoBehaviour
{
    public GameObject PlayerStore;
    public GameObject BallStore;
    public GameObject NotEnoughCoinPanel;

    public Text ScoreText;

    /// <summary>
    /// PlayerId and roadId are the indexes of the pages currently shown in the avatar store and the
    /// ball store.
    /// </summary>
    private int PlayerId;
    private int roadId;
    private int totalPlayer;
    private int totalBall;
    // Start is called before the first frame update
    void Start()
    {

        
        // Avatar 0 and ball 0 are marked owned on every start of this component, so one of each is
        // always owned.
        PrefsManager.SetItemStatus("Avatar", 0);
        PrefsManager.SetItemStatus("Ball", 0);

        PlayerId = 0;
        roadId = 0;

        totalPlayer = PlayerStore.transform.childCount;
        totalBall = BallStore.transform.childCount;

        updateScore();
        // openPlayerShop refreshes only the avatar labels; ball labels are refreshed when
        // openBallShop runs.
        openPlayerShop();

        setPreGameStatus();



        AdsManager.ShowAdvertisement(1, "GamePlay");
    }

    /// <summary>
    /// Rewrites the label under each avatar page's child 1, child 0, from saved status. An owned
    /// item reads "Used" only when its id matches the last used avatar.
    /// </summary>
    public void updatePlayerStatus()
    {
        foreach (Transform child in PlayerStore.transform)
        {
           
            int itemId = child.GetComponent<itemInfo>().id;
            string itemType = child.GetComponent<itemInfo>().type;
            if (PrefsManager.GetItemStatus(itemType,itemId) == 1)
            {
                if(PrefsManager.GetLastUsedPlayer() == itemId)
                {
                    child.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "Used";
                }
                else
                {
                    child.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "Not used";
                }
            }
            else
            {
                child.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = child.GetComponent<itemInfo>().itemPrice.ToString();
            }
        }
    }

    public void updateBallStatus()
    {
        foreach (Transform child in BallStore.transform)
        {

            int itemId = child.GetComponent<itemInfo>().id;
            string itemType = child.GetComponent<itemInfo>().type;
            if (PrefsManager.GetItemStatus(itemType, itemId) == 1)
            {
                if (PrefsManager.GetLastUsedBallTexture() == itemId)
                {
                    child.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "Used";
                }
                else
                {
                    child.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "Not used";
                }
            }
            else
            {
                child.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = child.GetComponent<itemInfo>().itemPrice.ToString();
            }
        }
    }

    public void PurcahseItem()
    {
        GDK_SFXController.Instance.PlaySingleSFX(SoundType.ButtonPressed);
        // The pressed button is the one the EventSystem reports as selected. Its parent page holds
        // the itemInfo, and the button's own first child holds the label.
        GameObject selectedItem = EventSystem.current.currentSelectedGameObject;
        int itemPrice = selectedItem.transform.parent.GetComponent<itemInfo>().itemPrice;
        int itemId = selectedItem.transform.parent.GetComponent<itemInfo>().id;
        string itemType = selectedItem.transform.parent.GetComponent<itemInfo>().type;
        // Status 0 means not owned, which also covers items never bought, because unset keys read
        // as 0.
        if (PrefsManager.GetItemStatus(itemType, itemId) == 0)
        {
           
            if (SaveData.Instance.Coins >= itemPrice)
            {
                PrefsManager.SetItemStatus(itemType, itemId);
                SaveData.Instance.Coins -= itemPrice;
                // The coin balance is saved right after the deduction, and updateScore reads the
                // new total back from SaveData.
                GDK_SaveLoad.SaveProgress();
                updateScore();
                selectedItem.transform.GetChild(0).GetComponent<Text>().text = "Used";
                if(itemType == "Avatar")
                {

                    AppController.avatarId = itemId;

                    // The page for the previous last-used avatar is found by sibling index, so
                    // page order must match item ids. Its label is reset before the new id is
                    // saved.
                    GameObject child = selectedItem.transform.parent.parent.GetChild(PrefsManager.GetLastUsedPlayer()).gameObject;

                    child.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "Not Used";

                    PrefsManager.SetlastUsedPlayer(itemId);
                    PrefsManager.SetPurchasedStatus();
                }
                else
                {
                    PrefsManager.SetlastUsedBallTexture(itemId);
                    AppController.ballId = itemId;
                    PrefsManager.SetPurchasedStatus();
                }
                
            }
            else
            {
                NotEnoughCoinPanel.SetActive(true);
            }
        }
        else
        {
            // if already owned so use it
            // An owned item selected again is equipped by its type without charging coins.
            if (itemType == "Avatar")
            {
                AppController.avatarId = itemId;
                // Reselecting the avatar already in use relabels its own page "Not Used" here, and
                // the later label line sets it back to "Used".
                GameObject child = selectedItem.transform.parent.parent.GetChild(PrefsManager.GetLastUsedPlayer()).gameObject;
                child.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "Not Used";
                PrefsManager.SetlastUsedPlayer(itemId);
            }
            else
            {
                PrefsManager.SetlastUsedBallTexture(itemId);
                AppController.ballId = itemId;
            }
            selectedItem.transform.GetChild(0).GetComponent<Text>().text = "Used";
            PrefsManager.SetPurchasedStatus();

        }

    }

    void setPreGameStatus()
    {
        // Only the current page of each store shows; the paging buttons hide it and show the next.
        foreach (Transform child in PlayerStore.transform)
        {
            child.gameObject.SetActive(child.GetSiblingIndex() == PlayerId);
        }
        foreach (Transform child in BallStore.transform)
        {
            child.gameObject.SetActive(child.GetSiblingIndex() == roadId);
        }
    }

    public void nextPlayerBtn()
    {
        GDK_SFXController.Instance.PlaySingleSFX(SoundType.ButtonPressed);
        // With an empty store, GetChild throws before the index changes.
        PlayerStore.transform.GetChild(PlayerId).gameObject.SetActive(false);

        // Wraps forward: with 4 pages, PlayerId 3 goes to 0, and any other id steps up by 1.
        if (PlayerId < totalPlayer-1)
        {
            PlayerId++;
        }
        else
        {
            PlayerId = 0;
        }


        PlayerStore.transform.GetChild(PlayerId).gameObject.SetActive(true);

    }

    public void prePlayerBtn()
    {
        GDK_SFXController.Instance.PlaySingleSFX(SoundType.ButtonPressed);
        PlayerStore.transform.GetChild(PlayerId).gameObject.SetActive(false);

        // Wraps backward: at PlayerId 0 it jumps to the last page, for example 3 of 4. Any id
        // above the last page also lands there.
        if (PlayerId > 0 && PlayerId <= totalPlayer - 1)
        {
            PlayerId--;
        }
        else
        {
            PlayerId = totalPlayer-1;
        }

        PlayerStore.transform.GetChild(PlayerId).gameObject.SetActive(true);

    }



    public void nextBallBtn()
    {
        GDK_SFXController.Instance.PlaySingleSFX(SoundType.ButtonPressed);
        BallStore.transform.GetChild(roadId).gameObject.SetActive(false);

        // Same wrap rule as the avatar pages, applied to roadId and the ball page count.
        if (roadId < totalBall- 1)
        {
            roadId++;
        }
        else
        {
            roadId = 0;
        }


        BallStore.transform.GetChild(roadId).gameObject.SetActive(true);
    }

    public void preBallBtn()
    {
        GDK_SFXController.Instance.PlaySingleSFX(SoundType.ButtonPressed);
        BallStore.transform.GetChild(roadId).gameObject.SetActive(false);

        if (roadId > 0 && roadId <= totalBall - 1)
        {
            roadId--;
        }
        else
        {
            roadId = totalBall - 1;
        }

        BallStore.transform.GetChild(roadId).gameObject.SetActive(true);
    }

    public void openPlayerShop()
    {
        GDK_SFXController.Instance.PlaySingleSFX(SoundType.ButtonPressed);
        updatePlayerStatus();
        // Each store object sits under a parent panel. Showing one panel hides the other, so only
        // one store is visible at a time.
        PlayerStore.transform.parent.gameObject.SetActive(true);
        BallStore.transform.parent.gameObject.SetActive(false);
    }

    public void openBallShop()
    {
        GDK_SFXController.Instance.PlaySingleSFX(SoundType.ButtonPressed);
        updateBallStatus();
        BallStore.transform.parent.gameObject.SetActive(true);
        PlayerStore.transform.parent.gameObject.SetActive(false);
    }


    void updateScore()
    {
        // Shows the coin balance from SaveData, not the total score kept in PrefsManager.
        ScoreText.text = SaveData.Instance.Coins.ToString();
    }

    public void BackToMainMenu()
    {
        GDK_SFXController.Instance.PlaySingleSFX(SoundType.ButtonPressed);
        SceneManager.LoadScene("MainMenu");
    }


}
