/*
 * Finds the setupInfo on "Setup Info" at Start, then asks it to replay or destroys its object.
 */
using UnityEngine;
using UnityEngine.UI;

public class resetGame : MonoBehaviour
{
    private setupInfo setup;

    void Start()
    {
        setup = GameObject.Find("Setup Info").GetComponent<setupInfo>();
    }

    public void Reset()
    {
        setup.ReplayGame();
    }
    public void DestroySetup()
    {
        Destroy(setup.gameObject);
    }
   
}
