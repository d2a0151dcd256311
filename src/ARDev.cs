using UnityEngine;

public class ARDev : MonoBehaviour {
    private WebCamTexture mCamTex;

    private void Start()
    {
        mCamTex = new WebCamTexture();

        // Uses the first rear-facing camera; if none is found, the texture keeps the default
        // device.
        for (int i = 0; i < WebCamTexture.devices.Length; ++i)
        {
            if (!WebCamTexture.devices[i].isFrontFacing)
            {
                mCamTex.deviceName = WebCamTexture.devices[i].name;
                break;
            }
        }

        // Reading .material gives this renderer its own material instance, so other objects keep
        // their texture.
        GetComponent<Renderer>().material.mainTexture = mCamTex;

        mCamTex.Play();
    }

    private void Update()
    {

    }

    // The camera keeps running after the scene is gone unless it is stopped.
    private void OnDestroy()
    {
        mCamTex.Stop();
    }
}
