using System;
using System.Runtime.InteropServices;

namespace TForm
{
    /// <summary>
    /// winmm's HWAVEOUT points to this; its contents belong to the device.
    /// </summary>
    internal struct HWAVEOUT__
    {
    }

    /// <summary>
    /// winmm's WAVEHDR: one buffer handed to the device.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct wavehdr_tag
    {
        public sbyte* lpData;
        public uint dwBufferLength;
        public uint dwBytesRecorded;
        public UIntPtr dwUser;
        public uint dwFlags;
        public uint dwLoops;
        public wavehdr_tag* lpNext;
        public UIntPtr reserved;
    }

    /// <summary>
    /// winmm's WAVEFORMATEX, byte-packed as mmsystem.h declares it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct tWAVEFORMATEX
    {
        public ushort wFormatTag;
        public ushort nChannels;
        public uint nSamplesPerSec;
        public uint nAvgBytesPerSec;
        public ushort nBlockAlign;
        public ushort wBitsPerSample;
        public ushort cbSize;
    }
}
