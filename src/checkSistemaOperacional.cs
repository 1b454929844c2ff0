/*
 * Shows child 0 when the operating system string reports a Mac OS X 10 release below 15, and
 * offers a quit action.
 */
using UnityEngine;

public class checkSistemaOperacional : MonoBehaviour
{
    private string sistemaOperacional;

    private void Start()
    {
        sistemaOperacional = SystemInfo.operatingSystem;

        string[] mac10 = sistemaOperacional.Split(new string[] { "10." }, System.StringSplitOptions.None);
        string[] mac10versions = sistemaOperacional.Split('.');

        // Example: "Mac OS X 10.14.6" gives "Mac OS X " before "10." and "14" after the first dot,
        // so the child is shown.
        if (mac10[0] == "Mac OS X " && int.Parse(mac10versions[1]) < 15)
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    public void FecharApp()
    {
        Application.Quit();
    }
}
