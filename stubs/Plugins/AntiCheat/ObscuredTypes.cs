// Stand-in for the CodeStage AntiCheat plugin's obscured value types: each holds its plain value
// (nothing is encrypted in memory), converts to and from the plain type, and takes from the JSON
// number types that LitJson reads (int, long, double) where a field of the type is read from JSON.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Each value type converts implicitly to and from its plain type, and ObscuredLong,
	/// ObscuredFloat and ObscuredDouble also take the wider plain types they are listed with, so
	/// script code reads and writes them as ordinary numbers and bools. ObscuredString is a class,
	/// so null passes through its conversions and its == operator, while an unset value struct
	/// holds zero or false.
	/// </summary>
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		int m_value;

		/// <summary>
		/// Every SetNewCryptoKey in this file ignores its key. In the plugin it sets the key that
		/// values obscured after the call are encrypted with, so here changing the key affects no
		/// value.
		/// </summary>
		public static void SetNewCryptoKey(int key) {}

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt { m_value = value }; }
		public static implicit operator int(ObscuredInt value) { return value.m_value; }

		public bool Equals(ObscuredInt other) { return m_value == other.m_value; }
		public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
		public override int GetHashCode() { return m_value.GetHashCode(); }
		public override string ToString() { return m_value.ToString(); }
	}

	public struct ObscuredLong : IEquatable<ObscuredLong>
	{
		long m_value;

		public static void SetNewCryptoKey(long key) {}

		public static implicit operator ObscuredLong(long value) { return new ObscuredLong { m_value = value }; }
		public static implicit operator ObscuredLong(int value) { return new ObscuredLong { m_value = value }; }
		public static implicit operator long(ObscuredLong value) { return value.m_value; }

		public bool Equals(ObscuredLong other) { return m_value == other.m_value; }
		public override bool Equals(object obj) { return obj is ObscuredLong && Equals((ObscuredLong)obj); }
		public override int GetHashCode() { return m_value.GetHashCode(); }
		public override string ToString() { return m_value.ToString(); }
	}

	public struct ObscuredFloat : IEquatable<ObscuredFloat>
	{
		float m_value;

		public static void SetNewCryptoKey(int key) {}

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat { m_value = value }; }
		public static implicit operator ObscuredFloat(int value) { return new ObscuredFloat { m_value = value }; }
		public static implicit operator ObscuredFloat(double value) { return new ObscuredFloat { m_value = (float)value }; }
		public static implicit operator float(ObscuredFloat value) { return value.m_value; }

		public bool Equals(ObscuredFloat other) { return m_value.Equals(other.m_value); }
		public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }
		public override int GetHashCode() { return m_value.GetHashCode(); }
		public override string ToString() { return m_value.ToString(); }
	}

	public struct ObscuredDouble : IEquatable<ObscuredDouble>
	{
		double m_value;

		public static void SetNewCryptoKey(long key) {}

		public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble { m_value = value }; }
		public static implicit operator ObscuredDouble(int value) { return new ObscuredDouble { m_value = value }; }
		public static implicit operator double(ObscuredDouble value) { return value.m_value; }

		public bool Equals(ObscuredDouble other) { return m_value.Equals(other.m_value); }
		public override bool Equals(object obj) { return obj is ObscuredDouble && Equals((ObscuredDouble)obj); }
		public override int GetHashCode() { return m_value.GetHashCode(); }
		public override string ToString() { return m_value.ToString(); }
		public string ToString(string format) { return m_value.ToString(format); }
	}

	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		bool m_value;

		public static void SetNewCryptoKey(byte key) {}

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool { m_value = value }; }
		public static implicit operator bool(ObscuredBool value) { return value.m_value; }

		public bool Equals(ObscuredBool other) { return m_value == other.m_value; }
		public override bool Equals(object obj) { return obj is ObscuredBool && Equals((ObscuredBool)obj); }
		public override int GetHashCode() { return m_value.GetHashCode(); }
		public override string ToString() { return m_value.ToString(); }
	}

	// A class, as a string is: an unset field or a JSON null is null.
	public sealed class ObscuredString : IEquatable<ObscuredString>
	{
		readonly string m_value;

		ObscuredString(string value) { m_value = value; }

		public static void SetNewCryptoKey(string key) {}

		public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
		public static implicit operator string(ObscuredString value) { return (object)value == null ? null : value.m_value; }
		public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
		public static bool operator !=(ObscuredString a, ObscuredString b) { return (string)a != (string)b; }

		public bool Equals(ObscuredString other) { return this == other; }
		public override bool Equals(object obj) { return obj is ObscuredString && Equals((ObscuredString)obj); }
		public override int GetHashCode() { return m_value.GetHashCode(); }
		public override string ToString() { return m_value; }
	}

	// The scripts only set the crypto key of these.
	public struct ObscuredByte { public static void SetNewCryptoKey(byte key) {} }
	public struct ObscuredSByte { public static void SetNewCryptoKey(sbyte key) {} }
	public struct ObscuredChar { public static void SetNewCryptoKey(char key) {} }
	public struct ObscuredShort { public static void SetNewCryptoKey(short key) {} }
	public struct ObscuredUShort { public static void SetNewCryptoKey(ushort key) {} }
	public struct ObscuredUInt { public static void SetNewCryptoKey(uint key) {} }
	public struct ObscuredULong { public static void SetNewCryptoKey(ulong key) {} }
	public struct ObscuredDecimal { public static void SetNewCryptoKey(long key) {} }
	public struct ObscuredQuaternion { public static void SetNewCryptoKey(int key) {} }
	public struct ObscuredVector2 { public static void SetNewCryptoKey(int key) {} }
	public struct ObscuredVector3 { public static void SetNewCryptoKey(int key) {} }
}
