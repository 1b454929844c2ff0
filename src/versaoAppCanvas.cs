using UnityEngine;

public class versaoAppCanvas : MonoBehaviour
{
    public static versaoAppCanvas instance;
    // Start is called before the first frame update
    void Start()
    {
        // As in setupInfo, a newer copy destroys the older one and then persists across scene
        // loads.
        if (instance != null)
        {
            Destroy(instance.gameObject); //Destruir repetidos
            instance = this;
        }
        if (instance == null)
        {
            instance = this;
        }
        DontDestroyOnLoad(gameObject);
    }
}
