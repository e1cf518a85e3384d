/*
 * On start, tweens the box 15 units right when GameLogic.LeftorRight is 0 or left when it is 1,
 * over boxSpeed seconds, then flips LeftorRight so the next box alternates.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class BoxStart : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        int[] directions = { 15, -15 };
        transform.DOBlendableMoveBy(new Vector3(directions[GameLogic.LeftorRight], 0, 0), GameLogic.boxSpeed);

        if (GameLogic.LeftorRight == 1)
        {
            GameLogic.LeftorRight = 0;
        }
        else
        {
            GameLogic.LeftorRight = 1;
        }


    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
