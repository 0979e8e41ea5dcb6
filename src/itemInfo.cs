/*
 * Holds an item's id, price and type string for other scripts.
 */
using UnityEngine;

public class itemInfo : MonoBehaviour
{
    public int id;
    public int itemPrice;
    public string type;
}
