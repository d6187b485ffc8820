/*
 * A force source: BlotLogic adds every registered source's vector for a blot as force each physics
 * step.
 */
using UnityEngine;

public interface IGravitySource
{
	Vector2 GravitationalInfluence(BlotLogic blot);
}
