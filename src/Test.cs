/*
 * Shifts the physics world's gravity by valueChange on each press of A or D (x) and W or S (y),
 * starting from lpManager's gravity.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    public LPManager lpManager;
    public Vector2 gravity;

	public float valueChange = 1;

	// Use this for initialization
	void Start ()
    {
	    gravity = lpManager.Gravity;
    }

    // Update is called once per frame
    void Update ()
    {
		if(Input.GetKeyDown(KeyCode.A))
        {
            // The compound assignment inside the call also updates the field, so changes add up:
            // gravity (0, -10) with valueChange 1 becomes (-1, -10) after A.
            LPAPIWorld.SetWorldGravity(lpManager.GetPtr(), gravity.x -= valueChange, gravity.y);
        }

        if(Input.GetKeyDown(KeyCode.D))
        {
            LPAPIWorld.SetWorldGravity(lpManager.GetPtr(), gravity.x += valueChange, gravity.y);
        }

        if(Input.GetKeyDown(KeyCode.W))
        {
            LPAPIWorld.SetWorldGravity(lpManager.GetPtr(), gravity.x, gravity.y += valueChange);
        }

        if(Input.GetKeyDown(KeyCode.S))
        {
            LPAPIWorld.SetWorldGravity(lpManager.GetPtr(), gravity.x, gravity.y -= valueChange);
        }
	}
}
