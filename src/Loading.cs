using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Loading : MonoBehaviour
{

	// Use this for initialization
	void Start () {
        // Waits two seconds, then opens the menu.
        Invoke("EnterGame",2);

    }

    void EnterGame()
    {
        
        SceneManager.LoadScene("menu");
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
