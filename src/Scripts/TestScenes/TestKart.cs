/*
 * Moves a test kart forward at constant speed and turns it while an arrow key is held. Every
 * turning frame also starts a coroutine that turns the MeshKart child by the same angle.
 */
using UnityEngine;

public class TestKart : MonoBehaviour
{
	private KartAnimationBehaviorTest kartAnim;

	bool turning;
	bool turnRight;
	bool turnLeft;

	public float turnVelocity = 45f;
	public float speed = 30f;
	private float rotDir = 1f;
	
	void Start()
	{
		// Start needs a child named MeshKart carrying KartAnimationBehaviorTest.
		kartAnim = transform.FindChild("MeshKart").GetComponent<KartAnimationBehaviorTest>();
	}

	void Update()
	{
		KartInput();
		Movement();
	}

	private void KartInput()
	{
		// The first arrow pressed wins; the other is ignored until turning ends.
		if (Input.GetKeyDown(KeyCode.RightArrow) && !turning) {
			turnLeft = false;
			turnRight = true;
			turning = true;
		}

		if (Input.GetKeyDown(KeyCode.LeftArrow) && !turning) {
			turnRight = false;
			turnLeft = true;
			turning = true;
		}

		if (turning) {
			// Releasing either arrow ends the turn, even the one not in use.
			if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.LeftArrow)) {
				turnLeft = false;
				turnRight = false;
				turning = false;
			}
		}
	}

	private void Movement()
	{
		if (turning)
		{
			if (turnRight)
			{
				rotDir = 1f;
			}
			else if (turnLeft)
			{
				rotDir = -1f;
			}

			transform.Rotate(Vector3.up, turnVelocity * Time.deltaTime * rotDir);
			
			// Starts a new coroutine each turning frame. Example: 45 degrees per second at 0.02 s
			// per frame turns both body and mesh 0.9 degrees.
			StartCoroutine(kartAnim.TurnAnimation(turnVelocity * Time.deltaTime * rotDir));
		}

		// Local-space move, so the kart always goes along its current facing.
		transform.Translate(Vector3.forward * speed * Time.deltaTime);
	}
}
