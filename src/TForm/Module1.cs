using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace TForm
{
    internal class Module1
    {
		/// <summary>
		/// Each wave-output entry point returns an MMRESULT, where zero means success; callers pass
		/// the result straight back rather than checking it.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveOutWrite", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe uint waveOutWrite(HWAVEOUT__* p0, wavehdr_tag* p1, uint p2);

		/// <summary>
		/// The C runtime uses the cdecl convention, unlike the winmm and kernel32 entry points,
		/// which use stdcall.
		/// </summary>
		[DllImport("msvcrt.dll", EntryPoint = "memset", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void* memset(void* p0, int p1, uint p2);

		[DllImport("winmm.dll", EntryPoint = "waveOutSetVolume", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe uint waveOutSetVolume(HWAVEOUT__* p0, uint p1);

		/// <summary>
		/// ct and @new allocate with the C runtime's malloc, and delete releases with its free.
		/// </summary>
		[DllImport("msvcrt.dll", EntryPoint = "malloc", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void* ct(uint p0);

		[DllImport("winmm.dll", EntryPoint = "waveOutUnprepareHeader", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe uint waveOutUnprepareHeader(HWAVEOUT__* p0, wavehdr_tag* p1, uint p2);

		[DllImport("winmm.dll", EntryPoint = "waveOutReset", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe uint waveOutReset(HWAVEOUT__* p0);

		[DllImport("msvcrt.dll", EntryPoint = "free", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void delete(void* p0);

		/// <summary>
		/// The first argument receives the opened device handle, so it needs a pointer to the
		/// handle's storage.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveOutOpen", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe uint waveOutOpen(HWAVEOUT__** p0, uint p1, tWAVEFORMATEX* p2, uint p3, uint p4, uint p5);

		[DllImport("msvcrt.dll", EntryPoint = "malloc", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void* @new(uint p0);

		/// <summary>
		/// A header must be prepared before it is passed to waveOutWrite and unprepared before its
		/// data buffer is released.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveOutPrepareHeader", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe uint waveOutPrepareHeader(HWAVEOUT__* p0, wavehdr_tag* p1, uint p2);

		/// <summary>
		/// The argument is in milliseconds.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "Sleep", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern void Sleep(uint p0);
	}
}
