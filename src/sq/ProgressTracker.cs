namespace sq {
	/// <summary>
	/// Counts the steps of the current load: Reset starts a new count, Step (Step) adds one when a
	/// reader begins a step, and Finish marks the load as done.
	/// </summary>
	internal static class ProgressTracker {
		private static int steps;
		private static bool finished;

		internal static void Reset() {
			steps = 0;
			finished = false;
		}

		internal static void Step() {
			steps++;
		}

		internal static void Finish() {
			finished = true;
		}
	}
}
