/*
 * Drives one beer glass. A state machine in Update takes it from waiting, to dragged by the mouse,
 * to sliding, to resting on the bar, while physics callbacks handle scoring, spills, breakage and
 * falling off. Only Loaded moves it out of Loading. Tips and penalties go through the GameStats
 * found in Start, and each change is shown by detaching and fading the scoreText label.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ThrowGlass : CGBehaviour
{
	public enum GlassState
	{
		Loading,
		WaitingForThrow,
		InHand,
		MovingFast,
		WaitingOnBar,
		Scored,
		OutOfPlay
	}

	private Rigidbody rigidBody;

	private GameObject throwArea;
	private BoxCollider movementBounds;
	private GameStats gameStats;

	[Header("Object References")]
	public GameObject liquid;
	public GameObject spillFX;
	public GameObject normalGlass;
	public GameObject shatteredGlass;
	public GameObject bubbleFX;
	public TextMesh scoreText;

	[Header("Sound")]
	public AudioSource audioSource;
	public AudioClip sound_smash;
	public AudioClip sound_spill;
	public AudioClip sound_slide;
    public AudioClip sound_clink;

	[Header("Physics Params")]
	public float force = 100f;
	public float maximumThrowForce = 50f;
	public Vector3 glassTiltAmt = new Vector3(5f,5f,5f);
	public float tiltWasteThreshold = 30f;
	public float smashThreshold = 400f;
	/// <summary>
	/// Percent chance, compared against an integer roll from 0 to 99.
	/// </summary>
	public float chanceToBreak = 5f;
	/// <summary>
	/// Compared with the squared speed, so 0.1 means a speed of about 0.316.
	/// </summary>
	public float atRestThreshold = .1f;

	/// <summary>
	/// Position from the previous drag frame, so upPos minus downPos is the last frame's drag
	/// movement.
	/// </summary>
	private Vector3 downPos;
	private Vector3 upPos;
	private Vector3 posDiff;
	private Vector3 selectionOffset;

	private float throwAreaRadius;

	public bool hasBroken = false;
	public bool hasSpilled = false;
	/// <summary>
	/// Running total of penalties for this glass, always zero or negative.
	/// </summary>
	public float totalCostPenalty = 0f; 

	[Header("Glass State")]
	public GlassState myState = GlassState.Loading;

	private float velo = 0f;

	[Header("Visual")]
	public ParticleSystem moneyFX;


	private void Start()
	{
		throwArea = GameObject.FindWithTag("ThrowArea");
		throwAreaRadius = throwArea.GetComponent<SphereCollider>().radius;
		// The radius is read before the collider is disabled, and the area is then used only for
		// distance checks.
		throwArea.GetComponent<SphereCollider>().enabled = false;
		gameStats = FindObjectOfType<GameStats>();
		// Each spawned glass counts as served.
		gameStats.glassesServed++;

		rigidBody = GetComponent<Rigidbody>();
	}

	/// <summary>
	/// Projects the mouse onto the horizontal plane at y = 0.
	/// </summary>
	private Vector3 CursorPointInWorld()
	{
		Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		Plane floor = new Plane(Vector3.up, Vector3.zero);
		float distance;
		floor.Raycast(camRay, out distance);
		Vector3 point = camRay.GetPoint(distance);
		return point;
	}

	private void Update()
	{
		if(gameStats.timeLeft > 0f)
		{
			if(rigidBody)
			{
				// localEulerAngles are in 0 to 360, so the tilt test is two-sided. With a
				// threshold of 30, 45 or 320 spills, while 20 or 340 does not.
				if(Mathf.Abs(transform.localEulerAngles.x) > tiltWasteThreshold
				   && Mathf.Abs(transform.localEulerAngles.x) < 360f - tiltWasteThreshold)
				{
					Spill();
				}
				else if(Mathf.Abs(transform.localEulerAngles.z) > tiltWasteThreshold
				        && Mathf.Abs(transform.localEulerAngles.z) < 360f - tiltWasteThreshold)
				{
					Spill();
				}
				else if(myState == GlassState.WaitingForThrow)
				{
					// A glass already outside the area switches to sliding, even when no drag has
					// happened.
					if(OutOfThrowArea())
					{
						myState = GlassState.MovingFast;
					}
					if(Input.GetMouseButtonDown(0))					// mouse down
					{
						OnDown();
					}
				}
				else if(myState == GlassState.InHand)
				{
					if(Input.GetMouseButton(0))				// mouse stays down
					{
						myState = GlassState.InHand;
						// Dragging past the throw area releases the glass automatically.
						if(OutOfThrowArea())
						{
							LetGo();
						}
						else
						{
							HoldDown();
						}
					}
					else if(Input.GetMouseButtonUp(0))		// mouse up
					{
						LetGo();
					}
				}
				else if(myState == GlassState.MovingFast)
				{
					// While sliding, the slide sound plays every frame until the glass is at rest.
					if(AtRest())
					{
						myState = GlassState.WaitingOnBar;
					}
					else
					{
						PlaySound(sound_slide, 0.1f);
					}
				}
			}
		}
	}

	void OnDown()
	{
		// mousedown
		if(IsClickNearMe())
		{
			// Keeps the grab offset so the glass does not jump to the cursor.
			selectionOffset = transform.position - CursorPointInWorld();
			myState = GlassState.InHand;
		}
	}

	bool IsClickNearMe()
	{
		// Accepts clicks within five radii of the throw area centre, measured at floor level.
		if(Vector3.Distance(CursorPointInWorld(), throwArea.transform.position) <= throwAreaRadius * 5f)
		{
			return true;
		}
		return false;
	}

	void HoldDown()
	{
		rigidBody.velocity = Vector3.zero;
		Vector3 cursorPos = selectionOffset + CursorPointInWorld();
		// Saved before the move, so it holds the previous frame's position.
		downPos = transform.position;
		transform.position = cursorPos;
	}

	void LetGo()
	{
		if(OutOfThrowArea())
		{
			myState = GlassState.MovingFast;
		}
		else
		{
			myState = GlassState.WaitingForThrow;
		}

		upPos = transform.position;
		posDiff = upPos - downPos;
		// Example: a drag of (0.1, 0, 0.5) with force 100 at 60 fps gives about (0.17, 0, 0.83). x
		// is then clamped to ±maximumThrowForce, y is zeroed, and z is clamped to 0 to
		// maximumThrowForce, so the glass never goes backward.
		Vector3 finalForce = posDiff * force * Time.deltaTime;
		finalForce.x = Mathf.Clamp(finalForce.x, -maximumThrowForce, maximumThrowForce);
		finalForce.y = 0f;
		finalForce.z = Mathf.Clamp(finalForce.z, 0f, maximumThrowForce);
		
		rigidBody.velocity = Vector3.zero;
		rigidBody.AddForce(finalForce, ForceMode.Impulse);
		// The random spin can tilt the glass past the spill threshold.
		rigidBody.angularVelocity = RandomTilt();
	}

	Vector3 RandomTilt()
	{
		Vector3 randomTilt = Vector3.zero;
		randomTilt.x = Random.Range(-glassTiltAmt.x, glassTiltAmt.x);
		randomTilt.y = Random.Range(-glassTiltAmt.y, glassTiltAmt.y);
		randomTilt.z = Random.Range(-glassTiltAmt.z, glassTiltAmt.z);
		return randomTilt;
	}

	public void Loaded()
	{
		if(myState == GlassState.Loading)
		{
			myState = GlassState.WaitingForThrow;
		}
	}

	public bool OutOfThrowArea()
	{
		Vector3 newPos = throwArea.transform.position;
		// Copying y makes this a horizontal distance, compared against twice the radius.
		newPos.y = transform.position.y;
		float dist = Vector3.Distance(transform.position, newPos);
		return dist > throwAreaRadius * 2;
	}

	public bool AtRest()
	{
		return rigidBody.velocity.sqrMagnitude <= atRestThreshold;
	}

	void Break()
	{
		if(!hasBroken)
		{
			hasBroken = true;
			// break beer
			PlaySound(sound_smash, 0.2f);
			// Spill runs first, so an in-play glass is charged both costPerSpill and costPerSmash,
			// and the label shows the combined total.
			Spill();
			
			gameStats.BreakGlass();
			totalCostPenalty -= gameStats.costPerSmash;
			
			ShowMoneyText(totalCostPenalty);

			// show broken ones
			shatteredGlass.transform.SetParent(null);
			normalGlass.SetActive(false);
			spillFX.SetActive(true);
			shatteredGlass.SetActive(true);
			bubbleFX.SetActive(false);
			liquid.SetActive(false);
			
			Destroy(gameObject, 5f);
		}
	}

	void Spill()
	{
		if (!hasSpilled)
		{
			hasSpilled = true;
			PlaySound(sound_spill, 0.2f);
			// A glass already out of play, for example one that fell off, plays the sound but adds
			// no penalty.
			if (myState != GlassState.OutOfPlay)
			{
				gameStats.SpillBeer();
				totalCostPenalty -= gameStats.costPerSpill;
				ShowMoneyText(totalCostPenalty);

				spillFX.SetActive(true);
				bubbleFX.SetActive(false);
				liquid.SetActive(false);
				
				spillFX.transform.SetParent(null);
				
				myState = GlassState.OutOfPlay;
			}
		}
	}

	void PlaySound(AudioClip audioClip, float pitchVariance)
	{
		if(pitchVariance == 0f)
		{
			audioSource.pitch = 1f;
		}
		else
		{
			// Pitch varies randomly within 1 ± pitchVariance.
			audioSource.pitch = 1f + Random.Range(-pitchVariance, pitchVariance);
		}
		
		audioSource.PlayOneShot(audioClip);
	}

	void OnTriggerEnter(Collider what)
	{
		if(myState != GlassState.OutOfPlay)
		{
			if(what.tag == "OutOfBounds")
			{
				// Setting OutOfPlay here means a later Spill costs nothing and scoring can no
				// longer happen.
				myState = GlassState.OutOfPlay;
				FellOff();
			}
		}
	}

	void OnTriggerStay(Collider what)
	{
		if(myState == GlassState.WaitingOnBar)
		{
			if(what.tag == "GoalTarget")
			{
				if(AtRest())
				{
					if(myState != GlassState.Scored)
					{
						myState = GlassState.Scored;
						
						// Score is 1 at the goal centre and falls linearly to 0 at twice the
						// collider radius. For example, a radius of 0.5 gives 1, and a distance of
						// 0.25 gives 0.75. Farther away the score goes negative.
						float radius = what.transform.GetComponent<SphereCollider>().radius * 2f;
						float distance = Vector3.Distance(transform.position, what.transform.position);
						float score = (radius - distance) / radius;

						what.GetComponent<GoalTarget>().ScoredGoal(gameObject);
						Score(score);
					}
				}
			}
		}
	}

	void OnCollisionEnter(Collision col)
    {
		// After TakeAwayGlass removes the rigidbody, collisions are ignored.
		if(rigidBody)
		{
            PlaySound(sound_clink, 0.4f);
			if(col.collider.tag == "AlwaysBreakGlass")		// ALWAYS BREAK!
			{
				Debug.Log("Glass breaking on " + col.collider.name);
				Break();
			}
			else if(col.collider.tag == "Customer" || col.collider.tag == "GoalTarget")
			{
				rigidBody.velocity *= 0.2f;
			}
			else if(col.collider.tag != "DontBreakGlass")
			{
				if(col.contacts.Length > 0)
				{
					// The impact strength is the relative velocity along the contact normal, times
					// the mass.
					float dot = Vector3.Dot(col.contacts[0].normal, col.relativeVelocity);
					dot *= rigidBody.mass;

					if(dot > smashThreshold)
					{
						// smash some glasses
						float randomRoll = Random.Range(0,100);
						if(randomRoll < chanceToBreak)
						{
							Debug.Log("Glass breaking on " + col.collider.name);
							Break();
						}
					}
				}
			}
        }
    }

	void FellOff()
	{
	}

	IEnumerator TakeAwayGlass()
	{
		// Removing the rigidbody stops the physics and the Update logic for the scored glass.
		Destroy(rigidBody);
		yield return new WaitForSeconds(5f);
		Destroy(gameObject);
	}

	void Score(float distance)
	{
		moneyFX.Emit(1);
		// The fractional score from OnTriggerStay is scaled by tipMultiplier into money.
		float money = distance * gameStats.tipMultiplier;
		gameStats.GetMoney(money);

		ShowMoneyText(money);
		
		StartCoroutine(TakeAwayGlass());
	}

	void ShowMoneyText(float money)
	{
		if(scoreText)
		{
			// Detached so the label outlives the glass.
			scoreText.transform.SetParent(null, true);
			
			// Zero counts as a loss, so it shows as red "- $0.00".
			if(money > 0f)
			{
				scoreText.color = Color.green;
				scoreText.text = "+ ";
			}
			else
			{
				scoreText.color = Color.red;
				scoreText.text = "- ";
			}

			scoreText.gameObject.SetActive(true);
			// Enabling ScoreText starts its one-time fade-and-destroy routine, so each glass shows
			// its label only once.
			scoreText.GetComponent<ScoreText>().enabled = true;
			scoreText.text += "$" + Mathf.Abs(money).ToString("0.00");
			scoreText.transform.localRotation = Quaternion.Euler(0f,0f,0f);
		}
	}

}
