/*
 * Moves one blot each physics step. A line swept back to its last position catches colliders in
 * its mask; otherwise the gravity sources' pulls, plus random jitter, push the blot, and a nearly
 * still blot switches to a slow turning push (Cycling). Setting state to Dead or Sucked plays a
 * random sound and an animator trigger. Blots join the controller's list in Awake and leave it
 * when destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CircleCollider2D))]
public class BlotLogic : MonoBehaviour
{
	public enum BlotState
	{
		Normal,
		Cycling,
		Dead,
		Sucked
	}

	/// <summary>
	/// Set only in UpdateColor, so it stays 0 and the sweep hits nothing until color is assigned.
	/// </summary>
	private int raycastMask;

	[SerializeField]
	private LogicColor _color = LogicColor.Red;

	public AudioClip[] dead_sounds;

	public AudioClip[] suck_sounds;

	[System.NonSerialized]
	public Vector3 previousPosition;

	[HideInInspector]
	public BlotState _state;

	public float maxVelocity = 4.5f;

	public float randomForceVariation = 1.5f;

	public float cyclingForceMag = 0.3f;

	public float cyclingAngSpeed = 500f;

	public float cyclingVelocityThrs = 0.1f;

	public float cyclingMaxVelocity = 2f;

	public ParticleSystem particles;

	public ParticleSystem secondary_particles;

	public ParticleSystem blood_particles;

	private float cyclingOffset;

	private static int hashDead = Animator.StringToHash("Dead");

	private static int hashSuck = Animator.StringToHash("Suck");

	/// <summary>
	/// One slot, so the sweep reports at most one hit per step.
	/// </summary>
	private RaycastHit2D[] hit = new RaycastHit2D[1];

	public LogicColor color
	{
		get
		{
			return _color;
		}
		set
		{
			_color = value;
			UpdateColor();
		}
	}

	public BlotState state
	{
		get
		{
			return _state;
		}
		set
		{
			// Assigning the current state again does nothing, so the sound and the trigger fire
			// once per change.
			if (value != _state)
			{
				if (value == BlotState.Dead)
				{
					Animator animator = GetComponent<Animator>();
					GA.API.Design.NewEvent("Blot Dead:" + LevelManager.currentLevelID, transform.position);
					PlayDead();
					animator.enabled = true;
					animator.SetTrigger(hashDead);
					gameObject.layer = LayerMask.NameToLayer("Nocollide");
				}
				else if (value == BlotState.Sucked)
				{
					Animator animator = GetComponent<Animator>();
					PlaySuck();
					animator.enabled = true;
					animator.SetTrigger(hashSuck);
				}
				_state = value;
			}
		}
	}

	public void Awake()
	{
		// Needs an AbstractGameController in the scene, since the blot registers itself with it
		// here.
		rigidbody2D.velocity = Vector2.zero;
		AbstractGameController.Instance.blots.Add(this);
		previousPosition = transform.position;
	}

	public void OnDestroy()
	{
		if (AbstractGameController.Instance != null)
		{
			AbstractGameController.Instance.blots.Remove(this);
		}
	}

	private void PlaySuck()
	{
		// Nothing starts while the source is playing, so a running sound is not cut off.
		if (!audio.isPlaying && suck_sounds != null && suck_sounds.Length != 0)
		{
			audio.clip = suck_sounds[Random.Range(0, suck_sounds.Length)];
			audio.Play();
		}
	}

	private void PlayDead()
	{
		if (!audio.isPlaying && dead_sounds != null && dead_sounds.Length != 0)
		{
			audio.clip = dead_sounds[Random.Range(0, dead_sounds.Length)];
			audio.Play();
		}
	}

	public void StopMainParticleSystem()
	{
		particles.enableEmission = false;
	}

	public void RemoveBlot()
	{
		Object.Destroy(gameObject, 0.01f);
	}

	private void UpdateColor()
	{
		Color particleColor = LogicColorUtils.ColorToParticleColor(color);
		// Main and blood particles get alpha 0.8; the secondary particles get 0.2.
		particleColor.a = 0.8f;
		blood_particles.startColor = particleColor;
		particles.startColor = particleColor;
		particleColor.a = 0.2f;
		secondary_particles.startColor = particleColor;
		gameObject.layer = LogicColorUtils.ColorToParticleLayer(color);
		raycastMask = (1 << LogicColorUtils.ColorToShapeLayer(color)) | (1 << LayerMask.NameToLayer("BlotTrigger"));
	}

	private void FixedUpdate()
	{
		if (state == BlotState.Dead)
		{
			return;
		}
		Vector3 move = previousPosition - transform.position;
		// The sweep runs only after a move of more than about 0.003 units (1E-05 squared), from
		// the new position back to the old, so a thin collider crossed within one step is still
		// hit. On a hit, no force is applied this step.
		if (!(move.sqrMagnitude <= 1E-05f))
		{
			if (Physics2D.LinecastNonAlloc(transform.position, previousPosition, hit, raycastMask) != 0)
			{
				DoCollisionWithObject(hit[0]);
				previousPosition = transform.position;
				return;
			}
			previousPosition = transform.position;
		}
		Vector2 force = Vector2.zero;
		foreach (IGravitySource item in AbstractGameController.Instance.gravitySources)
		{
			force += item.GravitationalInfluence(this);
		}
		// Any pull above about 0.03 in size (0.001 squared) ends circling.
		if (force.sqrMagnitude > 0.001f && state == BlotState.Cycling)
		{
			state = BlotState.Normal;
		}
		if (state == BlotState.Cycling)
		{
			// A push of size 0.3 turning at 500 degrees per second from a random start angle. For
			// example, offset 90 at 0.5 s gives (90 + 250) % 360 = 340 degrees.
			Vector2 cyclingForce = Utils.Rotate(Vector2.right * cyclingForceMag, (cyclingOffset + Time.timeSinceLevelLoad * cyclingAngSpeed) % 360f);
			rigidbody2D.AddForce(cyclingForce * 2f / rigidbody2D.mass);
			rigidbody2D.velocity = Vector2.ClampMagnitude(rigidbody2D.velocity, cyclingMaxVelocity);
			return;
		}
		if (state == BlotState.Normal)
		{
			force += new Vector2(Random.Range(-randomForceVariation, randomForceVariation), Random.Range(-randomForceVariation, randomForceVariation));
		}
		rigidbody2D.AddForce(force);
		rigidbody2D.velocity = Vector2.ClampMagnitude(rigidbody2D.velocity, maxVelocity);
		// A squared speed below 0.1, that is slower than about 0.32, starts circling from a new
		// random angle.
		if (rigidbody2D.velocity.sqrMagnitude < cyclingVelocityThrs && state == BlotState.Normal)
		{
			state = BlotState.Cycling;
			cyclingOffset = Random.Range(0f, 360f);
		}
	}

	public void DoCollisionWithObject(RaycastHit2D hit)
	{
		// Sent to the hit object and all its children; none of them needs a ColliderWithBlot
		// handler.
		hit.collider.gameObject.BroadcastMessage("ColliderWithBlot", new BlotColliderResult
		{
			blotLogic = this,
			raycastHit = hit
		}, SendMessageOptions.DontRequireReceiver);
	}
}
public static class BlotsExtension
{
	public static bool isNormal(this BlotLogic.BlotState state)
	{
		// Cycling counts as normal.
		return state == BlotLogic.BlotState.Normal || state == BlotLogic.BlotState.Cycling;
	}

	public static bool isAlive(this BlotLogic.BlotState state)
	{
		// Sucked blots still count as alive.
		return state != BlotLogic.BlotState.Dead;
	}
}
