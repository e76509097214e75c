/*
 * Builds and parses the client-side packet form: a five-byte header of size, flag and ID followed
 * by data. When the flag is 1, an optional byte-wise XOR stream cipher covers the ID and the data.
 */
using System;
using System.Text;
using SuperSocket.ClientEngine;
using System.Net.Sockets;

public class PacketBase
{
	public short _Size;
	public byte _Flag;
	public ushort _ID;
	public byte[] _Data;

	public static readonly int s_HeaderSize = 5;
	public static readonly int s_IDSize = 2;
	public static readonly int s_PacketSize = 2;
	public static readonly int C1 = 52845;
	public static readonly int C2 = 22719;
	public static readonly int KEY = 72957;

	public static int GetStringSize(string str)
	{
		// Two bytes per character plus a terminator, so "abc" needs 8 bytes.
		return (str.Length + 1) * 2;
	}

	public bool IsCipher()
	{
		return _Flag == 1;
	}
}

public class PacketReader : PacketBase
{
	public System.IO.BinaryReader _Reader;

	public bool Read(byte[] buffer, int size)
	{
		try
		{
			_Size = (short)size;
			_Flag = buffer[2];

			int key = KEY;
			if (_Flag == 1)
			{
				// Decrypts in place from offset 3 (the ID) to the end. Each step XORs with bits 8
				// to 15 of the key and folds the received byte into the key, so the bytes must be
				// processed in order.
				for (int i = PacketBase.s_HeaderSize - PacketBase.s_IDSize; i < size; ++i)
				{
					byte cipher = buffer[i];
					buffer[i] = (byte)(cipher ^ key >> 8);
					key = (cipher + key) * C1 + C2;
				}
			}

			_ID = BitConverter.ToUInt16(buffer, PacketBase.s_HeaderSize - PacketBase.s_IDSize);

			// Data is everything after the header; a header-only packet leaves _Data and _Reader
			// unset.
			int dataSize = size - PacketBase.s_HeaderSize;
			if (dataSize > 0)
			{
				_Data = new byte[dataSize];
				Array.Copy(buffer, PacketBase.s_HeaderSize, _Data, 0, dataSize);
				_Reader = new System.IO.BinaryReader(new System.IO.MemoryStream(_Data, 0, dataSize, false));
			}
		}
		catch (Exception)
		{
		}

		return true;
	}
}

public class PacketWriter : PacketBase
{
	public System.IO.BinaryWriter _Writer;

	public bool Encrypt()
	{
		int key = KEY;

		short trSize = (short)(this._Size - PacketBase.s_HeaderSize + PacketBase.s_IDSize);

		// Flag 암호화
		_Data[2] = 0x01;

		for (int i = PacketBase.s_HeaderSize - PacketBase.s_IDSize; i < this._Size; ++i)
		{
			_Data[i] = (byte)(_Data[i] ^ key >> 8);
			// The key is updated from the encrypted byte, which is the byte PacketReader.Read
			// sees, so both sides stay in step.
			key = (_Data[i] + key) * C1 + C2;
		}

		return true;
	}

	public bool Write(ushort id, int size)
	{
		// size is the payload length; the 5 header bytes are added so _Data holds the whole
		// packet.
		_Size = (short)(size + s_HeaderSize);
		_Flag = 0;
		_ID = id;
		_Data = new byte[_Size];
		_Writer = new System.IO.BinaryWriter(new System.IO.MemoryStream(_Data, true));

		_Writer.Write(_Size);
		_Writer.Write(_Flag);
		_Writer.Write(_ID);

		return true;
	}

	public bool WriteUnicodeString(string str, int length)
	{
		byte[] b = new byte[length * 2];
		// At most length-1 characters are written, so the last character slot stays zero: "hello"
		// with length 4 is written as "hel" plus a terminator.
		System.Text.Encoding.Unicode.GetBytes(str, 0, str.Length > (length - 1) ? (length - 1) : str.Length, b, 0);

		_Writer.Write(b);
		return true;
	}
}
