/*
 * A hole that pulls alive blots of its own color inward and pushes blots of other colors outward,
 * within radius. Normal blots of its color that come inside deadRadius are only queued during
 * influence queries. FixedUpdate then marks them Sucked and adds them to blotCollected, so state
 * changes happen outside the influence pass. Setting the color recolors the core, the spiral and
 * the particle start color.
 */
using UnityEngine;
using System.Collections.Generic;

public class HoleLogic : MonoBehaviour, IGravitySource {
    [SerializeField][HideInInspector]
    private LogicColor _color = LogicColor.White;
    public float radius = 1.2f;
    public float deadRadius = 0.6f;
    public float gavityPowerRadius = 7;
    /// <summary>
    /// Filled by GravitationalInfluence and emptied every FixedUpdate. A blot queued twice before a
    /// flush is also counted twice.
    /// </summary>
    private List<BlotLogic> victimsList = new List<BlotLogic>();

    public LogicColor color {
        set {
            if (value != _color) {
                _color = value;
                UpdateShape();
            }
        }
        get { return _color; }
    }

    public Vector2 GravitationalInfluence(BlotLogic blot) {
        Vector3 direction = gameObject.transform.position - blot.transform.position;
        // Only alive blots within radius are affected. For example, at distance 0.5 with the
        // defaults, 0.25 < 1.44, so the blot gets a force of magnitude gavityPowerRadius 7.
        if (direction.sqrMagnitude < radius * radius && blot.state.isAlive()) {
            Vector3 pull = direction.normalized * gavityPowerRadius;
            if (blot.color != color) {
                return -pull;
            } else {
                // Capture needs both distance within deadRadius and a normal state. Other alive
                // blots of this color are still pulled but not queued.
                if(direction.sqrMagnitude < deadRadius * deadRadius && blot.state.isNormal()) {
                    victimsList.Add(blot);
                }

                return pull;
            }
        }
        return new Vector2(0, 0);
    }

    public virtual void Awake() {
        GameController.Instance.gravitySources.Add(this);
    }
    public virtual void OnDestroy() {
        if(GameController.Instance){
            GameController.Instance.gravitySources.Remove(this);
        }
    }

    void FixedUpdate() {
        foreach(BlotLogic blot in victimsList) {
			blot.state = BlotLogic.BlotState.Sucked;
            GameController.Instance.blotCollected++;		
        }
        victimsList.Clear();
    }
	
	public bool isEnable { get { return gameObject.activeInHierarchy; } }
	
	private void UpdateShape() {
		Color colorShape = LogicColorUtils.ColorToShapeColor(color);
        transform.FindChild("vortrex_core").GetComponent<SpriteRenderer>().color = colorShape;
        transform.FindChild("vortrex_spiralo").GetComponent<SpriteRenderer>().color = colorShape;
		colorShape.a = 0.8f;
		transform.FindChild("Particle System").particleSystem.startColor = colorShape;
	}
	
	public void OnDrawGizmos() {
		Utils.DrawCircleGizmo(transform, LogicColorUtils.ColorToShapeColor(color), radius);
		Utils.DrawCircleGizmo(transform, LogicColorUtils.ColorToShapeColor(color), deadRadius);
	}
	
	public void OnDrawGizmosSelected() {
		Utils.DrawCircleGizmo(transform, LogicColorUtils.ColorToParticleColor(color), radius);
		Utils.DrawCircleGizmo(transform, LogicColorUtils.ColorToParticleColor(color), deadRadius);
	}
}
