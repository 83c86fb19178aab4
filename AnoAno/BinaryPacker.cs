/*
 * Builds and reads tagged binary messages in which each value is a one-byte type code followed by
 * four data bytes, or by a four-byte length and that many payload bytes. A packer made with no
 * arguments appends values at the cursor; getData then puts an eight-byte header of total length
 * and timestamp in front, encrypts the result with the connection key, sets the last four bytes to
 * 0xFF and clears itself for reuse. A packer made from received bytes reads from offset 8, past
 * that header, one value per unpackSingle call until EOF.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace TelneRix
{
	public class BinaryPacker
	{
		private byte [] buffer = new byte[9216];
		private int cursor;
		private int timestamp;

		// Unpacking Constructor
		public BinaryPacker(byte [] byteArray)
		{
			// Skips the eight header bytes (length, then timestamp) that getData writes before the
			// first value.
			cursor = 8;
			buffer = (byte[])byteArray.Clone();
		}

		// Packing Constructor
		public BinaryPacker()
		{
		}

		public bool EOF()
		{
			return (cursor >= buffer.Length);
		}

		public object unpackSingle()
		{
			object retObject = null;
			int numInt;

			// Null here means end of data, but type 0x04 and unknown codes also return null, so
			// only EOF tells them apart.
			if (cursor >= buffer.Length)
				return retObject;
			
			// An unknown code moves the cursor past this byte only, so later reads start inside
			// that value's data.
			byte bType = buffer[cursor];
			cursor++;

			if (bType == 0x01) // string
			{
				numInt = BitConverter.ToInt32(buffer, cursor);
				cursor += 4;
				byte[] retbuffer = new byte[numInt];
				TcpConnection.BytesCopy (buffer, cursor, retbuffer, 0, numInt);
				retObject = Encoding.UTF8.GetString(retbuffer, 0, retbuffer.Length);
				cursor = cursor + numInt;
			}
			else if (bType == 0x02) // int short
			{
				// All four bytes are read and then cut to 16 bits, so a sent 70000 comes back as
				// 4464.
				numInt = BitConverter.ToInt32(buffer, cursor);
				retObject = (Int16)numInt;
				cursor += 4;
			}
			else if (bType == 0x03) // int unsigned short
			{
				numInt = BitConverter.ToInt32(buffer, cursor);
				retObject = (UInt16)numInt;
				cursor += 4;
			}
			else if (bType == 0x04) // null
			{
				retObject = null;
			}
			else if (bType == 0x05) // float
			{
				byte[] temp = new byte[4];
				TcpConnection.BytesCopy (buffer, cursor, temp, 0, 4);
				cursor += 4;
				retObject = BitConverter.ToSingle(temp, 0);
			}
			else if (bType == 0x0A) // bytes
			{
				numInt = BitConverter.ToInt32(buffer, cursor);
				cursor += 4;
				byte[] retbuffer = new byte[numInt];
				TcpConnection.BytesCopy (buffer, cursor, retbuffer, 0, numInt);
				retObject = retbuffer;
				cursor = cursor + numInt;
			}
			else
			{
				// Is this possible? Unrecognized type
			}

			return retObject;
		}

		public void packBytes(byte[] dataInput)
		{
			buffer[cursor] = 0x0A;
			cursor++;
			byte[] tempArray = BitConverter.GetBytes(dataInput.Length);
			buffer[cursor] = tempArray[0];
			cursor++;
			buffer[cursor] = tempArray[1];
			cursor++;
			buffer[cursor] = tempArray[2];
			cursor++;
			buffer[cursor] = tempArray[3];
			cursor++;

			// Only the payload is checked; the five tag and length bytes above must already fit.
			// At cursor 9000 with 500 bytes, 9500 > 9216 grows the buffer to 10000.
			if ((cursor + dataInput.Length) > buffer.Length)
			{
				Array.Resize(ref buffer, cursor + dataInput.Length + dataInput.Length);
			}			
				
			for (int i = 0; i < dataInput.Length; i++)
			{
				buffer[cursor+i] = dataInput[i];
			}
			cursor += dataInput.Length;
		}

		public void packString(string str)
		{
			buffer[cursor] = 0x01;
			cursor++;
			byte[] temporary = Encoding.UTF8.GetBytes(str);
			byte[] tempArray = BitConverter.GetBytes(temporary.Length);
			buffer[cursor] = tempArray[0];
			cursor++;
			buffer[cursor] = tempArray[1];
			cursor++;
			buffer[cursor] = tempArray[2];
			cursor++;
			buffer[cursor] = tempArray[3];
			cursor++;

			if((cursor + temporary.Length) > buffer.Length)
			{
				Array.Resize(ref buffer, cursor + temporary.Length + temporary.Length);
			}			
			for(int i = 0; i < temporary.Length; i++)
			{
				buffer[cursor+i] = temporary[i];
			}
			cursor += temporary.Length;
		}

		public void packUInt(UInt16 num)
		{
			packIntInternal(num);
		}

		internal void packFloat(float num)
		{
			var tempArray = BitConverter.GetBytes(num);
			buffer[cursor] = 0x05;
			cursor++;
			buffer[cursor] = tempArray[0];
			cursor++;
			buffer[cursor] = tempArray[1];
			cursor++;
			buffer[cursor] = tempArray[2];
			cursor++;
			buffer[cursor] = tempArray[3];
			cursor++;
		}

		public void packInt(Int16 num)
		{
			packIntInternal(num);
		}			

		private void packIntInternal(int num)
		{
			var tempArray = BitConverter.GetBytes(num);
			// packInt and packUInt both use tag 0x03, so unpackSingle returns them as UInt16;
			// packInt(-1) reads back as 65535.
			buffer[cursor] = 0x03;
			cursor ++;
			buffer[cursor] = tempArray[0];
			cursor ++;
			buffer[cursor] = tempArray[1];
			cursor ++;
			buffer[cursor] = tempArray[2];
			cursor ++;
			buffer[cursor] = tempArray[3];
			cursor ++;
		}			

		public byte[] getData()
		{
			// Eight header bytes plus the values plus four trailing bytes; packInt(1) alone gives
			// 5 + 12 = 17, and that total is written as the length.
			byte[] newBuffer = new byte[cursor+12];
			int length = newBuffer.Length;
			TcpConnection.BytesCopy (buffer, 0, newBuffer, 8, cursor);

			var totalSizeArray = BitConverter.GetBytes(length);
			TcpConnection.BytesCopy(totalSizeArray, 0, newBuffer, 0, 4);

			// Timestamp
			string tstm = DateTime.Now.ToString ("mmssfff");
			// Minutes, seconds and milliseconds as digits, so 12:34.567 gives 1234567, at most
			// 5959999.
			timestamp = Int32.Parse (tstm);
			totalSizeArray = BitConverter.GetBytes(timestamp);
			TcpConnection.BytesCopy(totalSizeArray, 0, newBuffer, 4, 4);

			newBuffer = TcpConnection.encrypt (Connection.MostRecentKeyReversed (), newBuffer);
			newBuffer [newBuffer.Length - 1] = 0xFF;
			newBuffer [newBuffer.Length - 2] = 0xFF;
			newBuffer [newBuffer.Length - 3] = 0xFF;
			newBuffer [newBuffer.Length - 4] = 0xFF;
			// Clearing here lets the same packer build the next message from an empty buffer.
			buffer = new byte[9216];
			cursor = 0;
			return newBuffer;
		}

		/// <summary>
		/// Holds the timestamp of the most recent getData call, and 0 before the first one.
		/// </summary>
		public int Timestamp() {
			return timestamp;
		}
	}
}
