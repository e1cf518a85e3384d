/*
 * When play isn't paused, a box entering this trigger has its tweens paused and is sent
 * MoveDistasnce units along x over boxSpeed seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class BoxEnter : MonoBehaviour
{


    public int MoveDistasnce = 15;
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(!GameLogic.Paused)
        {
            collision.transform.DOPause();
            collision.transform.DOBlendableMoveBy(new Vector3(MoveDistasnce, 0, 0), GameLogic.boxSpeed);
        }
        
    }

	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
