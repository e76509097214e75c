/*
 * A fixed-size ring buffer for received bytes. PushBuffer writes at _PushPos and wraps to the
 * front at the end. PopBuffer reads from _PopPos the same way, and _Size counts the unread bytes
 * between the two positions. GetPacketSize peeks at a 16-bit length at _PopPos without consuming
 * it, and stitches those bytes together when they straddle the end.
 */
using System;

public class PacketReadBuffer
{
	public byte[] _Buffer; // 시작 버퍼
	public int _BufferSize; // 시작 버퍼 사이즈

	public int _PushPos; // Push 포인터 위치
	public int _PopPos; // Pop 포인터 위치
	public int _Size; // 현재 버퍼 사이즈
	
	public PacketReadBuffer(int size)
	{
		_Buffer = new byte[size];
		_BufferSize = size;
		Clear();
	}
	
	public void Clear()
	{
		_PushPos = 0;
		_PopPos = 0;
		_Size = 0;
	}

	public bool PushBuffer(byte[] src, int size)
	{
		// Rejects the whole push and copies nothing when it would exceed capacity.
		if (_Size + size > _BufferSize)
			return false;

		int endSize = _BufferSize - _PushPos;
		if (endSize >= size)
		{
			System.Array.Copy(src, 0, _Buffer, _PushPos, size);
			_PushPos += size;
		}
		else
		{
			// Example: with capacity 10, _PushPos 8 and size 5, endSize is 2, so 2 bytes go at the
			// end, 3 go at the front, and _PushPos becomes 3.
			int frontSize = size - endSize;
			System.Array.Copy(src, 0, _Buffer, _PushPos, endSize);
			System.Array.Copy(src, endSize, _Buffer, 0, frontSize);
			_PushPos = frontSize;
		}

		_Size += size;

		return true;
	}

	public int GetPacketSize()
	{
		if (_BufferSize - PacketBase.s_PacketSize >= _PopPos)
			return BitConverter.ToInt16(_Buffer, _PopPos);
		else
		{
			byte[] buffer = new byte[PacketBase.s_PacketSize];
			int endSize = _BufferSize - _PopPos;
			System.Array.Copy(_Buffer, _PopPos, buffer, 0, endSize);
			System.Array.Copy(_Buffer, 0, buffer, endSize, PacketBase.s_PacketSize - endSize);
			return BitConverter.ToInt16(buffer, 0);
		}
	}
	
	public byte[] PopBuffer(int size)
	{
		if (_Size < size)
			return null;

		byte[] outBuffer = new byte[size];

		int endSize = _BufferSize - _PopPos;
		if (endSize >= size)
		{
			System.Array.Copy(_Buffer, _PopPos, outBuffer, 0, size);
			_PopPos += size;

			// Wraps to zero so the next read starts at the front.
			if (_PopPos == _BufferSize)
				_PopPos = 0;
		}
		else
		{
			int frontSize = size - endSize;
			System.Array.Copy(_Buffer, _PopPos, outBuffer, 0, endSize);
			System.Array.Copy(_Buffer, 0, outBuffer, endSize, frontSize);
			_PopPos = frontSize;
		}

		_Size -= size;

		return outBuffer;
	}
};
