// Stand-in for the anti-cheat toolkit: obscured types hold the plain value (no encoding).
using System;

namespace CodeStage.AntiCheat.Common { }

namespace CodeStage.AntiCheat.ObscuredTypes {
	public struct ObscuredInt {
		public int value;
		public static implicit operator ObscuredInt(int v) { return new ObscuredInt { value = v }; }
		public static implicit operator int(ObscuredInt o) { return o.value; }
	}

	public struct ObscuredFloat {
		public float value;
		public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat { value = v }; }
		public static implicit operator float(ObscuredFloat o) { return o.value; }
	}

	public struct ObscuredBool {
		public bool value;
		public static implicit operator ObscuredBool(bool v) { return new ObscuredBool { value = v }; }
		public static implicit operator bool(ObscuredBool o) { return o.value; }
	}

	[Serializable]
	public class ObscuredString {
		public string value;
		public static implicit operator ObscuredString(string v) { return new ObscuredString { value = v }; }
		public static implicit operator string(ObscuredString o) { return o.value; }
	}
}

namespace CodeStage.AntiCheat.Detectors {
	public static class ObscuredCheatingDetector {
		static Action callback;
		/// <summary>
		/// Only stores the callback and never calls it, so cheating is never reported; the real
		/// detector calls it when it finds a tampered obscured value.
		/// </summary>
		public static void StartDetection(Action cheatingDetected) { callback = cheatingDetected; }
	}
}
