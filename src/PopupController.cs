/*
 * At start, shows the popup's second child and hides its third when the game is online, and does
 * the reverse offline. It is not updated afterward.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        updatePopBtnStatus();
    }

    private void updatePopBtnStatus()
    {
        if (AppController.isGameOnline)
        {
            transform.GetChild(1).gameObject.SetActive(true);
            transform.GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(2).gameObject.SetActive(true);
        }
    }
}
