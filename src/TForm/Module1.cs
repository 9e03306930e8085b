/*
 * Declares the native entry points that the wave player calls: the winmm waveOut functions that
 * open a device and queue, unprepare, reset and set the volume of buffers, plus the C runtime's
 * malloc, memset and free for memory the garbage collector never moves. Every wave function takes
 * the raw device handle and header pointers, so callers work in unsafe code and keep that memory
 * allocated for as long as the device can touch it.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace TForm
{
    internal class Module1
    {
		/// <summary>
		/// Queues a header that waveOutPrepareHeader has already prepared; winmm returns zero on
		/// success and an error code otherwise.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveOutWrite", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe uint waveOutWrite(HWAVEOUT__* hwo, wavehdr_tag* pwh, uint cbwh);

		/// <summary>
		/// Fills count bytes at dest with the low byte of c and returns dest; here it zeroes
		/// freshly allocated blocks.
		/// </summary>
		[DllImport("msvcrt.dll", EntryPoint = "memset", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void* memset(void* dest, int c, uint count);

		/// <summary>
		/// dwVolume carries the left channel in its low word and the right channel in its high
		/// word.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveOutSetVolume", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe uint waveOutSetVolume(HWAVEOUT__* hwo, uint dwVolume);

		/// <summary>
		/// Memory from malloc is released with free.
		/// </summary>
		[DllImport("msvcrt.dll", EntryPoint = "malloc", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void* malloc(uint size);

		/// <summary>
		/// A header has to be unprepared before its buffer pointer or length changes and before it
		/// is prepared again.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveOutUnprepareHeader", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe uint waveOutUnprepareHeader(HWAVEOUT__* hwo, wavehdr_tag* pwh, uint cbwh);

		[DllImport("winmm.dll", EntryPoint = "waveOutReset", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe uint waveOutReset(HWAVEOUT__* hwo);

		[DllImport("msvcrt.dll", EntryPoint = "free", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void free(void* memblock);

		/// <summary>
		/// On success the new device handle is written through phwo; fdwOpen decides whether
		/// dwCallback is used as a window handle.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveOutOpen", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe uint waveOutOpen(HWAVEOUT__** phwo, uint uDeviceID, tWAVEFORMATEX* pwfx, uint dwCallback, uint dwInstance, uint fdwOpen);

		/// <summary>
		/// Prepares the header for the device, which must happen before waveOutWrite accepts it.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveOutPrepareHeader", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe uint waveOutPrepareHeader(HWAVEOUT__* hwo, wavehdr_tag* pwh, uint cbwh);

		[DllImport("kernel32.dll", EntryPoint = "Sleep", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern void Sleep(uint dwMilliseconds);
	}
}
