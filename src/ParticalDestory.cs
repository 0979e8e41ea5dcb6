using UnityEngine;

public class ParticalDestory : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // The particle object removes itself 0.2 seconds after it starts.
        Invoke("DestoryPartical", 0.2f);    
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void DestoryPartical()
    {
        Destroy(this.gameObject);
    }
}
