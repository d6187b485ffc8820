/*
 * Turns touches from the `TouchDispatcher` into button presses. A touch that begins inside the
 * `Collider2D` holds the button down and shows `spriteDown`. The press fires only if that touch
 * ends still inside the collider; moving outside or a cancel reverts to `spriteNormal` without
 * firing. Registering in `Awake` and removing in `OnDestroy` tie the button's lifetime to the
 * dispatcher. Subclasses change the action by overriding `OnButtonPressed`.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Button : MonoBehaviour, ITouchTargetedDelegate {

	public int Order;
	public Sprite spriteNormal;
	public Sprite spriteDown;
	public SpriteRenderer targetSpriteRenderer;

	private bool is_down;

	public virtual void Awake()
	{
		// A zero `Order` falls back to the integer part of the z position, e.g. z = -5.7 gives -5,
		// as the priority passed to the dispatcher.
		Order = (Order == 0) ? (int)transform.position.z : Order;			
		Singleton<TouchDispatcher>.Instance.addTargetedDelegate(this, Order, true);		
	}

	public virtual void Start()
	{		
		is_down = false;
		if (targetSpriteRenderer == null)
			targetSpriteRenderer = GetComponent<SpriteRenderer>();
		SetSprite (spriteNormal);
	}

	public virtual void OnDestroy()
	{
		if (Singleton<TouchDispatcher>.Instance != null)
			Singleton<TouchDispatcher>.Instance.removeDelegate(this);
	}

	private void SetSprite(Sprite s) {
		if (targetSpriteRenderer != null && s != null) {
			targetSpriteRenderer.sprite = s;
		}
	}

	#region ITouchTargetedDelegate implementation
	public bool TouchBegan(Vector2 position, int fingerId)
	{
		// While one finger holds the button, any other touch start is declined.
		if (is_down) return false;

		if (collider2D.OverlapPoint(Utils.ToWorldVector2(position))) {
			is_down = true;
			OnButtonDown();
			return true;
		}
		return false;
	}

	public void TouchMoved(Vector2 position, int fingerId)
	{
		// Leaving the collider clears the down state, so a later `TouchEnded` will not fire a
		// press even if the finger comes back.
		if (!collider2D.OverlapPoint(Utils.ToWorldVector2(position)))
		{
			is_down = false;
			OnButtonUp();
		}
	}

	public void TouchEnded(Vector2 position, int fingerId)
	{
		if (is_down)
		{
			if (collider2D.OverlapPoint(Utils.ToWorldVector2(position)))
				OnButtonPressed();
			
			is_down = false;
			OnButtonUp();
		}
	}

	public void TouchCanceled(Vector2 position, int fingerId)
	{
		is_down = false;	
		OnButtonUp();
	}

	public bool IsMultiTouchSupported()
	{
		return false;
	}
	#endregion

	protected virtual void OnButtonDown() {
		SetSprite (spriteDown);
	}

	protected virtual void OnButtonUp() {
		SetSprite (spriteNormal);
	}

	protected virtual void OnButtonPressed() {
		AudioSource.PlayClipAtPoint(SettingsManager.Instance.buttonClickSound, Vector3.zero);
	}
}
