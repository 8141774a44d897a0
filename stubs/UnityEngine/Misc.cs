// Stand-in for the Unity engine's device and editor helpers (Handheld, SystemInfo, Gizmos,
// StackTraceUtility): a movie is announced on standard output, the device is the machine the host
// runs on, gizmos draw nothing, and a stack trace is the .NET one.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Console.WriteLine("movie: " + path);
			return true;
		}
	}

	public static class SystemInfo
	{
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return RuntimeInformation.OSArchitecture.ToString(); } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static string graphicsDeviceName { get { return "Null Device"; } }

		// Stable for a machine: a hash of its name.
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public static class StackTraceUtility
	{
		// The caller's stack, without this frame.
		public static string ExtractStackTrace()
		{
			return new System.Diagnostics.StackTrace(1, true).ToString();
		}
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
	}
}
