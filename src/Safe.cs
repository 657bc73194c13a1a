using UnityEngine;

public static class Safe
{
	private static int _count;
	private static int _frame = -1;

	/// <summary>
	/// Loop guard for a while condition: true while the guarded loops of this frame have made at
	/// most maxIterations passes, false after (the runaway loop stops and the count starts over).
	/// A loop's end cannot be seen from here, so the count starts over each frame.
	/// </summary>
	public static bool ExitWhileAfter(int maxIterations)
	{
		if (_frame != Time.frameCount)
		{
			_frame = Time.frameCount;
			_count = 0;
		}
		if (++_count <= maxIterations)
			return true;
		_count = 0;
		return false;
	}
}
