/*
 * Component holding the objEN and objKR scene object references, set in the Inspector, with Start
 * calling SetObj.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class LanguageSelector : MonoBehaviour
{
    public GameObject objEN;
    public GameObject objKR;

    void Start ()
    {
        SetObj();
    }

    void OnDestroy ()
    {
        
    }


    void SetObj ()
    {
        
    }
}
