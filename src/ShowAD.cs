using UnityEngine;

public class ShowAD : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {

        // Shows a banner or an interstitial each time an object with this script starts.
        ADScript.ShowNormalAD();
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
