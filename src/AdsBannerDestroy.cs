using UnityEngine;

public class AdsBannerDestroy : MonoBehaviour
{
    public bool isDestroy;
	// Use this for initialization
	void Awake ()
	{
	    Destroy(gameObject);
	}
}
