/*
 * Base class of the level controller. It holds the live blots and gravity sources that BlotLogic
 * reads, and Instance finds the scene's controller on first use.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractGameController : MonoBehaviour
{
	[System.NonSerialized]
	public List<BlotLogic> blots = new List<BlotLogic>();

	[System.NonSerialized]
	public HashSet<IGravitySource> gravitySources = new HashSet<IGravitySource>();

	private static AbstractGameController _instance;

	public abstract int blotCollected { get; set; }

	public abstract int blotDead { get; set; }

	public static AbstractGameController Instance
	{
		get
		{
			// !_instance is also true for a destroyed controller, so a later call searches again.
			if (!_instance)
			{
				_instance = Object.FindObjectOfType<AbstractGameController>();
			}
			return _instance;
		}
	}
}
