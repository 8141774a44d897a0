// Stand-in for the CodeStage AntiCheat plugin's detectors: they keep the callback they are started
// with and detect nothing by themselves; a test makes one report through TriggerForTests.
using System;

namespace CodeStage.AntiCheat.Detectors
{
	public static class ObscuredCheatingDetector
	{
		static Action m_onDetection;

		public static void StartDetection(Action onDetection) { m_onDetection = onDetection; }
		public static void StopDetection() { m_onDetection = null; }

		// For tests only: report a detection to the running callback, as a real detection would.
		public static void TriggerForTests()
		{
			if (m_onDetection != null)
				m_onDetection();
		}
	}

	public static class SpeedHackDetector
	{
		static Action m_onDetection;

		public static void StartDetection(Action onDetection) { m_onDetection = onDetection; }
		public static void StopDetection() { m_onDetection = null; }

		// For tests only: report a detection to the running callback, as a real detection would.
		public static void TriggerForTests()
		{
			if (m_onDetection != null)
				m_onDetection();
		}
	}
}
