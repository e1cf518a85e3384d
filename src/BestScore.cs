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
        PlayerPrefs.SetInt("best", 0);
        PlayerPrefs.Save();
        gameObject.GetComponent<Text>().text = "0";
    }
	// Update is called once per frame
	void Update ()
    {
		
	}
}
