using System;
using System.IO;
using System.Security.Cryptography;
using Thrift.Protocol;
using Thrift.Transport;

/// <summary>
/// Reads and writes a Thrift struct as compact-protocol bytes, answering an error string instead
/// of throwing.
/// </summary>
public static class ThriftUtility
{
	/// <summary>
	/// None: the bytes are the struct alone, as downloaded files are. Default: a SHA-256 digest of
	/// them follows, and Load refuses bytes whose digest doesn't match.
	/// </summary>
	public enum SecureMode
	{
		None,
		Default,
	}

	private const int DigestLength = 32;

	/// <summary>
	/// Null when the bytes held a whole struct; otherwise what went wrong, and result is null.
	/// </summary>
	public static string Load<T>(byte[] bytes, string name, out T result, SecureMode mode = SecureMode.None) where T : TBase, new()
	{
		result = default(T);
		if (bytes == null)
		{
			return string.Format("{0}: no data", name);
		}
		int length = bytes.Length;
		if (mode == SecureMode.Default)
		{
			length -= DigestLength;
			if (length < 0 || !Digest(bytes, length).AsSpan().SequenceEqual(bytes.AsSpan(length)))
			{
				return string.Format("{0}: the data doesn't match its digest", name);
			}
		}
		try
		{
			using (var stream = new MemoryStream(bytes, 0, length))
			{
				T value = new T();
				value.Read(new TCompactProtocol(new TStreamTransport(stream, null)));
				result = value;
			}
			return null;
		}
		catch (Exception e)
		{
			return string.Format("{0}: can't read {1} from {2} bytes: {3}", name, typeof(T).Name, length, e.Message);
		}
	}

	/// <summary>
	/// Null when the struct was written; otherwise what went wrong, and bytes is null.
	/// </summary>
	public static string Save<T>(T value, string name, out byte[] bytes, SecureMode mode) where T : TBase
	{
		bytes = null;
		try
		{
			using (var stream = new MemoryStream())
			{
				value.Write(new TCompactProtocol(new TStreamTransport(null, stream)));
				if (mode == SecureMode.Default)
				{
					stream.Write(Digest(stream.GetBuffer(), (int)stream.Length), 0, DigestLength);
				}
				bytes = stream.ToArray();
			}
			return null;
		}
		catch (Exception e)
		{
			return string.Format("{0}: can't write {1}: {2}", name, typeof(T).Name, e.Message);
		}
	}

	private static byte[] Digest(byte[] bytes, int length)
	{
		using (var sha = SHA256.Create())
		{
			return sha.ComputeHash(bytes, 0, length);
		}
	}
}
