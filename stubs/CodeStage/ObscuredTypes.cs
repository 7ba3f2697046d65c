// Stand-in for CodeStage Anti-Cheat Toolkit's obscured value types (CodeStage.AntiCheat.ObscuredTypes).
// Each value is kept XOR-ed with a key and a plain copy beside it; reading it back decrypts it, and when
// the copy and the decrypted value differ (memory was altered) ObscuredCheatingDetector is told.
// SetNewCryptoKey sets the key that new values take; a default (never assigned) value reads as zero.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	static class Keys
	{
		// A private generator, so new keys do not move the game's UnityEngine.Random sequence.
		static readonly Random random = new Random(0x41435420);
		internal static int NewInt() { lock (random) return random.Next(int.MinValue, int.MaxValue) | 1; }
	}

	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IFormattable
	{
		static int cryptoKey = 0x5ad1e3;
		int currentCryptoKey, hiddenValue, fakeValue;

		ObscuredInt(int value) { currentCryptoKey = cryptoKey; hiddenValue = value ^ cryptoKey; fakeValue = value; }

		public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; }
		public static int Encrypt(int value) { return Encrypt(value, 0); }
		public static int Encrypt(int value, int key) { return value ^ (key == 0 ? cryptoKey : key); }

		public void RandomizeCryptoKey() { int v = GetDecrypted(); currentCryptoKey = Keys.NewInt(); hiddenValue = v ^ currentCryptoKey; }
		public int GetDecrypted() { int v = hiddenValue ^ currentCryptoKey; if (v != fakeValue) ObscuredCheatingDetector.Report(); return v; }
		/// <summary>True when the plain copy no longer matches the hidden value; report passes it to the detector.</summary>
		public bool IsCheck(bool report) { bool cheated = (hiddenValue ^ currentCryptoKey) != fakeValue; if (cheated && report) ObscuredCheatingDetector.Report(); return cheated; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.GetDecrypted(); }
		public static ObscuredInt operator ++(ObscuredInt v) { return v.GetDecrypted() + 1; }
		public static ObscuredInt operator --(ObscuredInt v) { return v.GetDecrypted() - 1; }

		public bool Equals(ObscuredInt other) { return GetDecrypted() == other.GetDecrypted(); }
		public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredLong : IEquatable<ObscuredLong>, IFormattable
	{
		static long cryptoKey = 0x3c5a69e1L;
		long currentCryptoKey, hiddenValue, fakeValue;

		ObscuredLong(long value) { currentCryptoKey = cryptoKey; hiddenValue = value ^ cryptoKey; fakeValue = value; }

		public static void SetNewCryptoKey(long newKey) { cryptoKey = newKey; }
		public static long Encrypt(long value) { return Encrypt(value, 0); }
		public static long Encrypt(long value, long key) { return value ^ (key == 0 ? cryptoKey : key); }

		public long GetDecrypted() { long v = hiddenValue ^ currentCryptoKey; if (v != fakeValue) ObscuredCheatingDetector.Report(); return v; }

		public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
		public static implicit operator long(ObscuredLong value) { return value.GetDecrypted(); }

		public bool Equals(ObscuredLong other) { return GetDecrypted() == other.GetDecrypted(); }
		public override bool Equals(object obj) { return obj is ObscuredLong o && Equals(o); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredShort : IEquatable<ObscuredShort>, IFormattable
	{
		static short cryptoKey = 0x1d3b;
		short currentCryptoKey, hiddenValue, fakeValue;

		ObscuredShort(short value) { currentCryptoKey = cryptoKey; hiddenValue = EncryptDecrypt(value, cryptoKey); fakeValue = value; }

		public static void SetNewCryptoKey(short newKey) { cryptoKey = newKey; }
		public static short EncryptDecrypt(short value) { return EncryptDecrypt(value, 0); }
		public static short EncryptDecrypt(short value, short key) { return (short)(value ^ (key == 0 ? cryptoKey : key)); }

		public short GetDecrypted() { short v = (short)(hiddenValue ^ currentCryptoKey); if (v != fakeValue) ObscuredCheatingDetector.Report(); return v; }

		public static implicit operator ObscuredShort(short value) { return new ObscuredShort(value); }
		public static implicit operator short(ObscuredShort value) { return value.GetDecrypted(); }

		public bool Equals(ObscuredShort other) { return GetDecrypted() == other.GetDecrypted(); }
		public override bool Equals(object obj) { return obj is ObscuredShort o && Equals(o); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredByte : IEquatable<ObscuredByte>, IFormattable
	{
		static byte cryptoKey = 0x6b;
		byte currentCryptoKey, hiddenValue, fakeValue;

		ObscuredByte(byte value) { currentCryptoKey = cryptoKey; hiddenValue = EncryptDecrypt(value, cryptoKey); fakeValue = value; }

		public static void SetNewCryptoKey(byte newKey) { cryptoKey = newKey; }
		public static byte EncryptDecrypt(byte value) { return EncryptDecrypt(value, 0); }
		public static byte EncryptDecrypt(byte value, byte key) { return (byte)(value ^ (key == 0 ? cryptoKey : key)); }

		public byte GetDecrypted() { byte v = (byte)(hiddenValue ^ currentCryptoKey); if (v != fakeValue) ObscuredCheatingDetector.Report(); return v; }

		public static implicit operator ObscuredByte(byte value) { return new ObscuredByte(value); }
		public static implicit operator byte(ObscuredByte value) { return value.GetDecrypted(); }

		public bool Equals(ObscuredByte other) { return GetDecrypted() == other.GetDecrypted(); }
		public override bool Equals(object obj) { return obj is ObscuredByte o && Equals(o); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredSByte : IEquatable<ObscuredSByte>, IFormattable
	{
		static sbyte cryptoKey = 0x39;
		sbyte currentCryptoKey, hiddenValue, fakeValue;

		ObscuredSByte(sbyte value) { currentCryptoKey = cryptoKey; hiddenValue = EncryptDecrypt(value, cryptoKey); fakeValue = value; }

		public static void SetNewCryptoKey(sbyte newKey) { cryptoKey = newKey; }
		public static sbyte EncryptDecrypt(sbyte value) { return EncryptDecrypt(value, 0); }
		public static sbyte EncryptDecrypt(sbyte value, sbyte key) { return (sbyte)(value ^ (key == 0 ? cryptoKey : key)); }

		public sbyte GetDecrypted() { sbyte v = (sbyte)(hiddenValue ^ currentCryptoKey); if (v != fakeValue) ObscuredCheatingDetector.Report(); return v; }

		public static implicit operator ObscuredSByte(sbyte value) { return new ObscuredSByte(value); }
		public static implicit operator sbyte(ObscuredSByte value) { return value.GetDecrypted(); }
		public static ObscuredSByte operator ++(ObscuredSByte v) { return (sbyte)(v.GetDecrypted() + 1); }

		public bool Equals(ObscuredSByte other) { return GetDecrypted() == other.GetDecrypted(); }
		public override bool Equals(object obj) { return obj is ObscuredSByte o && Equals(o); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		static byte cryptoKey = 0x5f;
		byte currentCryptoKey;
		int hiddenValue;
		bool fakeValue;

		ObscuredBool(bool value) { currentCryptoKey = cryptoKey; hiddenValue = Encrypt(value, cryptoKey); fakeValue = value; }

		public static void SetNewCryptoKey(byte newKey) { cryptoKey = newKey; }
		/// <summary>false is stored as the key itself, true as the key with bit 8 set.</summary>
		public static int Encrypt(bool value) { return Encrypt(value, 0); }
		public static int Encrypt(bool value, byte key) { return (value ? 0x100 : 0) ^ (key == 0 ? cryptoKey : key); }

		public bool GetDecrypted() { bool v = (hiddenValue ^ currentCryptoKey) != 0; if (v != fakeValue) ObscuredCheatingDetector.Report(); return v; }

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool value) { return value.GetDecrypted(); }

		public bool Equals(ObscuredBool other) { return GetDecrypted() == other.GetDecrypted(); }
		public override bool Equals(object obj) { return obj is ObscuredBool o && Equals(o); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
	}

	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>, IFormattable
	{
		static int cryptoKey = 0x2b7e15;
		int currentCryptoKey, hiddenValue;
		float fakeValue;

		ObscuredFloat(float value) { currentCryptoKey = cryptoKey; hiddenValue = Encrypt(value, cryptoKey); fakeValue = value; }

		public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; }
		/// <summary>The float's bits XOR-ed with the key.</summary>
		public static int Encrypt(float value) { return Encrypt(value, 0); }
		public static int Encrypt(float value, int key) { return BitConverter.SingleToInt32Bits(value) ^ (key == 0 ? cryptoKey : key); }

		public float GetDecrypted()
		{
			float v = BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey);
			if (BitConverter.SingleToInt32Bits(v) != BitConverter.SingleToInt32Bits(fakeValue)) ObscuredCheatingDetector.Report();
			return v;
		}

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.GetDecrypted(); }

		public bool Equals(ObscuredFloat other) { return GetDecrypted().Equals(other.GetDecrypted()); }
		public override bool Equals(object obj) { return obj is ObscuredFloat o && Equals(o); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredDouble : IEquatable<ObscuredDouble>, IFormattable
	{
		static long cryptoKey = 0x1f2e3d4cL;
		long currentCryptoKey, hiddenValue;
		double fakeValue;

		/// <summary>
		/// Unlike the toolkit's ObscuredDouble, which converts implicitly to and from double, this
		/// stub has no constructor and no conversion either way. Code here can only read an
		/// instance through GetDecrypted, Equals or ToString, and every instance keeps its default
		/// fields.
		/// </summary>
		public static void SetNewCryptoKey(long newKey) { cryptoKey = newKey; }
		/// <summary>The double's bits XOR-ed with the key.</summary>
		public static long Encrypt(double value) { return Encrypt(value, 0); }
		public static long Encrypt(double value, long key) { return BitConverter.DoubleToInt64Bits(value) ^ (key == 0 ? cryptoKey : key); }

		public double GetDecrypted()
		{
			double v = BitConverter.Int64BitsToDouble(hiddenValue ^ currentCryptoKey);
			if (BitConverter.DoubleToInt64Bits(v) != BitConverter.DoubleToInt64Bits(fakeValue)) ObscuredCheatingDetector.Report();
			return v;
		}

		public bool Equals(ObscuredDouble other) { return GetDecrypted().Equals(other.GetDecrypted()); }
		public override bool Equals(object obj) { return obj is ObscuredDouble o && Equals(o); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
	}
}
