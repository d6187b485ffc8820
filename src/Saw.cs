/*
 * Spins its sprite at speed degrees per second. It kills any normal blot entering its trigger,
 * stops that blot and adds it to the game controller's blotDead count.
 */
using UnityEngine;

public class Saw : MonoBehaviour {
    public Transform SpriteXform;
	
	public float speed = 170;
	
	private void Update()
	{
		SpriteXform.Rotate( 0, 0, speed * Time.deltaTime);
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
        BlotLogic blot = other.gameObject.GetComponent<BlotLogic>();
		if (blot != null && blot.state.isNormal())
		{
			blot.state = BlotLogic.BlotState.Dead;
            blot.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			AbstractGameController.Instance.blotDead++;
		}
	}
}
