/*
 * Fills the first size slots of a typed array, or hands raw pointers to Module1.memset.
 */
using System;

namespace TForm
{
public partial class TForm
{
	unsafe protected void STD_memset(void* buf, byte val, ushort size)
	{
		Module1.memset(buf, val, size);
		GC.KeepAlive(this);
	}

	protected void STD_memset<T>(T[] buf, T val, ushort size)
	{
		for (int i = 0; i < size; ++i)
		{
			buf[i] = val;
		}
	}
}
}
