// Stand-in for the Unity 4 engine (UnityEngine): Coroutine and the yield instructions the scripts wait on.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal int wait;    // 0 next frame, 1 seconds, 2 fixed step, 3 end of frame
		internal int frame;   // frame it last yielded in
		internal float until; // Time.time to wait for
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
