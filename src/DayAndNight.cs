using UnityEngine;

public class DayAndNight : MonoBehaviour {

    float defaultExposure = 0.8f;
    float DayLength = 360;
    float DayFrequency;
    float exposure;
	// Use this for initialization
	void Start () {
        // Cos of Time.time * PI / 360 completes a full cycle every 720 seconds.
        DayFrequency = Mathf.PI / DayLength;
	}
	
	// Update is called once per frame
	void Update () {

        // Exposure swings between 0.5 and 1.1 around 0.8.
        exposure = defaultExposure + Mathf.Cos(Time.time * DayFrequency) * 0.3f;
        RenderSettings.skybox.SetFloat("_Exposure", exposure);
        RenderSettings.ambientIntensity = exposure;
    }
}
