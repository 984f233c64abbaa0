/*
 * Each late update copies the parent camera's aspect and orthographic size onto this camera, then
 * scales the optional quad so it exactly fills that view.
 */
using UnityEngine;
public class TrackParentCamera : MonoBehaviour {

    private Camera thisCamera;
    private Camera mainCamera;
    public MeshFilter quadFilter;

	private void Start () {
		thisCamera=GetComponent<Camera>();
		mainCamera=transform.parent.GetComponent<Camera>();
	}
	
	private void LateUpdate () {
		if(thisCamera && mainCamera){
			thisCamera.aspect=mainCamera.aspect;
			thisCamera.orthographicSize=mainCamera.orthographicSize;
			if(quadFilter){
				// The quad is twice the orthographic size high and that times the aspect wide, so
				// size 5 at aspect 1.5 gives 15 by 10.
				quadFilter.transform.localScale=new Vector3(thisCamera.orthographicSize*2*mainCamera.aspect,thisCamera.orthographicSize*2,1);
			}
		}
	}
}
