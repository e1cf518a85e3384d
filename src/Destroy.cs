using UnityEngine;

public class Destroy : MonoBehaviour {

    /// <summary>
    /// Seconds before the object removes itself; cut-off pieces spawned by GameLogic can use this.
    /// </summary>
    public float DestroyDelay = 1;

    // Use this for initialization
    void Start ()
    {
        Invoke("DestroySelf", DestroyDelay);
	}

    private void DestroySelf()
    {
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update () {
		
	}
}
