/*
 * Button handlers: ButtonClick_EnterGame sets the Animator bool "biger" and starts loading the
 * "game" scene asynchronously, while ButtonClick_Restart loads whichever scene SceneName names.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Button_Click : MonoBehaviour
{

    public string SceneName = string.Empty;

    public void ButtonClick_EnterGame()
    {
        Animator animator = gameObject.GetComponent<Animator>();

        animator.SetBool("biger", true);

        SceneManager.LoadSceneAsync("game");
    }
    public void ButtonClick_Restart()
    {
        SceneManager.LoadSceneAsync(SceneName);
    }

    private void EnterGame()
    {

    }

    void Update()
    {

    }
    

}
