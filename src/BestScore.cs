using UnityEngine;
using UnityEngine.UI;

public class BestScore : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {



        // Shows the saved best score; GetInt returns 0 when no best has been stored yet.
        gameObject.GetComponent<Text>().text = PlayerPrefs.GetInt("best").ToString();

    }
	
    public void ClearScore()
    {

    }
	// Update is called once per frame
	void Update ()
    {
		
	}
}
