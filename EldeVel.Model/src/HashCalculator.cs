/*
 * Computes 32-bit hashes for strings, lists and dictionaries. Each input is first turned into an
 * array of ints, which HashBobJenkins32 mixes three at a time before a final mix of the last one
 * to three. Lists and dictionaries have their per-element hashes sorted first, so equal contents
 * in a different order hash the same. Null or empty strings and null or empty key arrays give 0.
 */
namespace EldeVel.Model
{
	using System;
	using System.Collections.Generic;
	using System.Text;

	public class HashCalculator
	{
		public static int StringHash(String str)
		{
			if (String.IsNullOrEmpty(str))
			{
				return 0;
			}

			var ints = new List<int>();
			// Encoding.Unicode gives two bytes per character, and every four bytes become one int.
			// For "abc" (6 bytes) the first four bytes form one int, and the last two are padded
			// with two zero bytes to form the second.
			var bytes = Encoding.Unicode.GetBytes(str);
			int bytesCnt = bytes.Length;
			int i = 0;

			for (; bytesCnt - i >= 4; i += 4)
			{
				ints.Add(BitConverter.ToInt32(bytes, i));
			}

			int rem = bytesCnt - i;
			switch (rem)
			{
				case 3:
					ints.Add(BitConverter.ToInt32(new byte[]
							{
								bytes[bytesCnt - 3], bytes[bytesCnt - 2],
								bytes[bytesCnt - 1], 0
							}, 0));
					break;
				case 2:
					ints.Add(BitConverter.ToInt32(new byte[]
							{
								bytes[bytesCnt - 2], bytes[bytesCnt - 1],
								0, 0
							}, 0));
					break;
				case 1:
					ints.Add(BitConverter.ToInt32(new byte[]
							{
								bytes[bytesCnt - 1], 0, 0, 0
							}, 0));
					break;
			}

			return HashBobJenkins32(ints.ToArray());
		}

		public static int ListHash<T>(IList<T> list, bool ignoreElementsOrder)
		{
			var intArray = new List<int>();
			foreach (T item in list)
			{
				// Uses each element's own GetHashCode, so a null element throws.
				intArray.Add(item.GetHashCode());
			}

			intArray.Sort();
			return HashBobJenkins32(intArray.ToArray());
		}

		public static int DictionaryHash<TKey, TValue>(IDictionary<TKey, TValue> dict, bool ignoreElementsOrder)
		{
			var intArray = new List<int>();
			foreach (var pair in dict)
			{
				// Key and value are hashed together first, which keeps each pair bound: swapping
				// values between keys changes the result even after sorting.
				var pairArray = new[] { pair.Key.GetHashCode(), pair.Value.GetHashCode() };
				intArray.Add(HashBobJenkins32(pairArray));
			}

			intArray.Sort();
			return HashBobJenkins32(intArray.ToArray());
		}

		private static UInt32 RotL32(UInt32 value, Int32 count)
		{
			return (value << count) | (value >> (32 - count));
		}

		private static void FinalBobJenkins32(ref UInt32 a, ref UInt32 b, ref UInt32 c)
		{
			//Handbook for char *k (array of one byte)
			c ^= b; c = c - RotL32(b, 14);
			a ^= c; a = a - RotL32(c, 11);
			b ^= a; b = b - RotL32(a, 25);
			c ^= b; c = c - RotL32(b, 16);
			a ^= c; a = a - RotL32(c, 4);
			b ^= a; b = b - RotL32(a, 14);
			c ^= b; c = c - RotL32(b, 24);
		}
		
		private static void MixBobJenkins32(ref UInt32 a, ref UInt32 b, ref UInt32 c)
		{
			a = a - c; a = a ^ RotL32(c, 4); c = c + b;
			b = b - a; b = b ^ RotL32(a, 6); a = a + c;
			c = c - b; c = c ^ RotL32(b, 8); b = b + a;
			a = a - c; a = a ^ RotL32(c, 16); c = c + b;
			b = b - a; b = b ^ RotL32(a, 19); a = a + c;
			c = c - b; c = c ^ RotL32(b, 4); b = b + a;
		}

		public static Int32 HashBobJenkins32(Int32[] keys)
		{
			if (keys == null || (keys.Length == 0))
			{
				return 0;
			}

			UInt32 length = (UInt32)keys.Length;

			//Set up the internal state
			unchecked
			{
				UInt32 a = 0xDEADBEEF + (length << 2) + 0x9E3779B9;
				UInt32 b, c;

				b = c = a;

				//Handbook for key (array of one integer)
				Int32 curIdx = 0;
				// Consumes three keys per round while more than three remain, which leaves 1 to 3
				// for the tail, so the final mix always runs. With 5 keys, one round takes keys 0
				// to 2, then b gets key 3 and a gets key 4.
				while (length > 3)
				{
					a += (UInt32)keys[curIdx];
					b += (UInt32)keys[curIdx + 1];
					c += (UInt32)keys[curIdx + 2];
					MixBobJenkins32(ref a, ref b, ref c);
					length -= 3;
					curIdx += 3;
				}

				//Handle the last 3 keys
				if (length > 2)
				{
					c += (UInt32)keys[keys.Length - 3];
				}

				if (length > 1)
				{
					b += (UInt32)keys[keys.Length - 2];
				}

				if (length > 0)
				{
					a += (UInt32)keys[keys.Length - 1];
					FinalBobJenkins32(ref a, ref b, ref c);
				}

				return (Int32)c;
			}
		}
	}
}
