/*
 * Spins and steers the four wheel models of a Player or AI kart. Start chooses KartControl or
 * AIControl from the tag. Each unpaused frame, WheelUpdate advances the roll angle from that
 * script's speed and turns only the front wheels by its wheelTurn.
 */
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
	private float wheelRot;

	private string tTag;

	void Start()
	{
		// The tag is read once here, so a tag change later is not picked up.
		tTag = tag;

		if (tTag == "Player")
		{
			kartScript = GetComponent<KartControl>();

			carTransform = kartScript.cachedTransform;
		}
		else if (tTag == "AI")
		{
			// With any tag other than Player or AI, neither script is set and WheelUpdate does
			// nothing.
			aiScript = GetComponent<AIControl>();

			carTransform = aiScript.cachedTransform;
		}
	}

	void Update()
	{
		// While the race is paused the wheels keep their current pose.
		if (!MonoSingleton<RaceManager>.Instance.gamePaused)
		{
			WheelUpdate();
		}
	}

	private void WheelUpdate()
	{
		if (tTag == "Player")
		{
			// The roll angle grows by speed × 50 degrees per second: speed 10 at 60 fps adds about
			// 8.3 degrees a frame.
			wheelRot += Time.deltaTime * kartScript.speed * 50;
			// The fixed Euler(0, 90, 0) is applied before the roll and steering; the front wheels
			// add wheelTurn to a base yaw of 270.
			frontLeftW.transform.localRotation = Quaternion.Euler (0, 90, 0) * Quaternion.Euler (wheelRot, 270 + kartScript.wheelTurn, 0);
			frontRightW.transform.localRotation = Quaternion.Euler (0, 90, 0) * Quaternion.Euler (wheelRot, 270 + kartScript.wheelTurn, 0);
			// The rear wheels use the same roll but no steering.
			backLeftW.transform.localRotation = Quaternion.Euler (0, 90, 0) * Quaternion.Euler (wheelRot, 270, 0);
			backRightW.transform.localRotation = Quaternion.Euler (0, 90, 0) * Quaternion.Euler (wheelRot, 270, 0);
		}
		else if (tTag == "AI")
		{
			wheelRot += Time.deltaTime * aiScript.speed * 50;
			frontLeftW.transform.localRotation = Quaternion.Euler (0, 90, 0) * Quaternion.Euler (wheelRot, 270 + aiScript.wheelTurn, 0);
			frontRightW.transform.localRotation = Quaternion.Euler (0, 90, 0) * Quaternion.Euler (wheelRot, 270 + aiScript.wheelTurn, 0);
			backLeftW.transform.localRotation = Quaternion.Euler (0, 90, 0) * Quaternion.Euler (wheelRot, 270, 0);
			backRightW.transform.localRotation = Quaternion.Euler (0, 90, 0) * Quaternion.Euler (wheelRot, 270, 0);
		}
	}
}
