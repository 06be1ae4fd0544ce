using UnityEngine;

public class WheelAnim : MonoBehaviour {

	private KartControl kartScript;
	private AIControl aiScript;
	public float wheelRotMult = 20f;
	public GameObject frontLeftW;
	public GameObject frontRightW;
	public GameObject backLeftW;
	public GameObject backRightW;

	private Transform carTransform;

	private string tTag;

	void Start()
	{
		tTag = tag;

		if (tTag == "Player")
		{
			kartScript = GetComponent<KartControl>();

			carTransform = kartScript.cachedTransform;
		}
		else if (tTag == "AI")
		{
			aiScript = GetComponent<AIControl>();

			carTransform = aiScript.cachedTransform;
		}
	}

	void Update()
	{
		if (!MonoSingleton<RaceManager>.Instance.gamePaused)
		{
			WheelUpdate();
		}
	}

	private void WheelUpdate()
	{
		if (tTag == "Player")
		{
			frontLeftW.transform.localRotation = Quaternion.Euler (0, 90, 0) * Quaternion.Euler (Time.time * kartScript.speed * 50, 270 + kartScript.wheelTurn, 0);
			frontRightW.transform.localRotation = Quaternion.Euler (0, 90, 0) * Quaternion.Euler (Time.time * kartScript.speed * 50, 270 + kartScript.wheelTurn, 0);
			backLeftW.transform.localRotation = Quaternion.Euler (0, 90, 0) * Quaternion.Euler (Time.time * kartScript.speed * 50, 270, 0);
			backRightW.transform.localRotation = Quaternion.Euler (0, 90, 0) * Quaternion.Euler (Time.time * kartScript.speed * 50, 270, 0);
		}
		else if (tTag == "AI")
		{
			frontLeftW.transform.localRotation = Quaternion.Euler (0, 90, 0) * Quaternion.Euler (Time.time * aiScript.speed * 50, 270 + aiScript.wheelTurn, 0);
			frontRightW.transform.localRotation = Quaternion.Euler (0, 90, 0) * Quaternion.Euler (Time.time * aiScript.speed * 50, 270 + aiScript.wheelTurn, 0);
			backLeftW.transform.localRotation = Quaternion.Euler (0, 90, 0) * Quaternion.Euler (Time.time * aiScript.speed * 50, 270, 0);
			backRightW.transform.localRotation = Quaternion.Euler (0, 90, 0) * Quaternion.Euler (Time.time * aiScript.speed * 50, 270, 0);
		}
	}
}
