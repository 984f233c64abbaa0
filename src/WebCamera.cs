/*
 * Drives a live camera preview on a RawImage. OnEnable waits for the end of the frame, then
 * PlayCamera checks permission, creates or reuses a single WebCamTexture and starts it, either
 * directly or through SwitchCamera when there is more than one device. If permission is missing,
 * RequestPermission asks for it and checkAccessCam polls every half second, calling PlayCamera
 * again once access is granted. Update keeps the image rotated, mirrored for the front camera and
 * matched to the feed's aspect ratio while isCamOn is set, and OnDisable stops the polling and the
 * feed and blacks out the image.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;



[RequireComponent(typeof(AspectRatioFitter))]
public class WebCamera : MonoBehaviour {

    WebCamTexture cameraTexture;

    public RawImage rawImage;

    RectTransform rectTransform;

    AspectRatioFitter aspectRatioFitter;
    WebCamDevice[] devices;

    bool isCamOn = false;
    /// <summary>
    /// Remembers the last chosen facing, so PlayCamera restarts with the same camera.
    /// </summary>
    bool isFrontCam = false;

    [HideInInspector]
    public bool isOneCam = true;

    /// <summary>
    /// Holds the permission-polling subscription; it is recreated in each OnEnable and cleared when
    /// access is granted or the component is disabled.
    /// </summary>
    CompositeDisposable disCam;
    Coroutine playAtEndOfFrame;


    private void Awake() {
        devices = WebCamTexture.devices;
        isOneCam = devices.Length < 2;
        rectTransform = GetComponent<RectTransform>();
        aspectRatioFitter = GetComponent<AspectRatioFitter>();
        rawImage = GetComponent<RawImage>();

    }

    public void SwitchCamera(bool isFront = false) {

        try {


            if (devices.Length < 2) {
                return;
            }

            if (cameraTexture != null) {
                foreach (var device in devices) {
                    // Picks a device whose facing matches the request; if several match, the feed
                    // restarts for each one in turn and the last match stays active.
                    if ((device.isFrontFacing && isFront) || (!device.isFrontFacing && !isFront)) {

                        cameraTexture.Stop();

                        cameraTexture.deviceName = device.name;
                        isFrontCam = isFront;

                        cameraTexture.Play();

                        rawImage.texture = cameraTexture;
                    }
                }
            }
        } catch (Exception error) {
            Debug.Log(error);
        }


    }

    public void PlayCamera(bool play = true) {

        // Without camera permission there is nothing to stop, so a stop request returns early.
        if (UniAndroidPermission.IsPermitted(AndroidPermission.CAMERA) == false && play == false) {
            return;
        }


        // While permission is still pending, this returns, and the granted callback or the poll
        // calls PlayCamera later.
        if (RequestPermission() == false) {
            return;
        }

        try {
            if (cameraTexture == null) {
                cameraTexture = new WebCamTexture();
            }


            rawImage.texture = cameraTexture;

            if (cameraTexture != null) {
                if (play && !cameraTexture.isPlaying) {
                    if (isOneCam == false) {
                        SwitchCamera(isFrontCam);
                    } else {
                        cameraTexture.Play();
                    }

                    isCamOn = true;
                    rawImage.color = Color.white;
                } else if (play == false && cameraTexture.isPlaying) {
                    cameraTexture.Stop();
                    // Dropping the texture makes the next start build a new WebCamTexture and
                    // makes getPhoto return null until then.
                    cameraTexture = null;
                    rawImage.texture = null;
                    isCamOn = false;
                }
            }
        } catch (Exception error) {
            Debug.Log(error);
        }


    }

    public Texture2D getPhoto() {
        if (cameraTexture != null) {
            // Copies the current frame into a new texture that the caller owns, sized to the feed,
            // for example 1280 by 720.
            Texture2D photo = new Texture2D(cameraTexture.width, cameraTexture.height);
            photo.SetPixels(cameraTexture.GetPixels());
            photo.Apply();

            return photo;
        }
        return null;

    }

    void OnEnable() {

        disCam = new CompositeDisposable();
        playAtEndOfFrame = StartCoroutine(PlayAtEndOfFrame());

    }
    IEnumerator PlayAtEndOfFrame() {
        // Delays starting the camera until the end of the frame in which the component was
        // enabled.
        yield return new WaitForEndOfFrame();
        try {
            PlayCamera();
        } catch (Exception error) {
            Debug.Log(error);
        }
    }

    void OnDisable() {
        disCam.Clear();

        StopCoroutine(playAtEndOfFrame);

        try {
            if (cameraTexture != null) {
                rawImage.color = Color.black;
                cameraTexture.Stop();
            }
        } catch (Exception error) {
            Debug.Log(error);
        }


    }

    void UpdateCameraBackground() {

        if (cameraTexture == null || !isCamOn) {
            return;
        }
        // A feed reported at 90 degrees gets a z rotation of -90 so it stands upright; the front
        // camera is also turned 180 degrees about y to undo the mirroring.
        var rotationAngle = cameraTexture.videoRotationAngle;

        // 逆回転
        var flipRotationDegree = -rotationAngle;

        // 画像のサイズやy軸上下逆さま回転を補正し、進行方向に直立させる
        rectTransform.localEulerAngles = new Vector3(0f, isFrontCam ? 180f : 0f, flipRotationDegree);

        // For a 1280 by 720 feed, the fitter receives 1.78.
        aspectRatioFitter.aspectRatio = (float)cameraTexture.width / cameraTexture.height;


    }

    void Update() {

        try {
            UpdateCameraBackground();
        } catch (Exception error) {
            Debug.Log(error);
        }
    }

    public bool RequestPermission() {

        if (UniAndroidPermission.IsPermitted(AndroidPermission.CAMERA)) {
            return true;
        }
        checkAccessCam();
        bool rtn = false;
        UniAndroidPermission.RequestPremission(AndroidPermission.CAMERA,
            () => {
                PlayCamera();
            },
            () => {
                rtn = false;
            }
        );
        return rtn;
    }

    void checkAccessCam() {
        // The first tick that finds the permission granted starts the camera and clears disCam,
        // which ends the polling.
        Observable.Interval(TimeSpan.FromSeconds(0.5))
                .Subscribe(_ => {
                    if (UniAndroidPermission.IsPermitted(AndroidPermission.CAMERA)) {
                        PlayCamera();
                        disCam.Clear();
                    }
                }).AddTo(disCam);
    }

}
