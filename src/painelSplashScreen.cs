/*
 * Keeps one persistent panel per scene: the first panel started in Gameplay Menu or MainMenu
 * claims that scene's static slot, and later copies started in the same scene destroy themselves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class painelSplashScreen : MonoBehaviour
{
    public static painelSplashScreen instance;
    public static painelSplashScreen instance2;

    void Start()
    {
    if(SceneManager.GetActiveScene().name=="Gameplay Menu"){
        if(instance2 == null){
            instance2 = this;
        }else{
            Destroy(gameObject);
            }
        }
    if(SceneManager.GetActiveScene().name=="MainMenu"){
        if(instance == null){
            instance = this;
        }else{
            Destroy(gameObject);
            }
        }
        // Reached by every copy, including ones started in other scenes that claim no slot.
        DontDestroyOnLoad(this.gameObject);
    }
}
