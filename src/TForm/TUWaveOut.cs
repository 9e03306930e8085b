/*
 * Plays mono PCM through the wave mapper, either with one of two header slots chosen directly or
 * by alternating between them in double-buffered mode. The constructor opens the device with the
 * static SAMPLE_SEC and BIT_SAMPLE values and zeroes both headers. Each play copies the managed
 * bytes into malloc memory owned by the slot, then unprepares, prepares and writes that slot's
 * header. getFlagDone reads the header's done bit so the caller knows when the slot can be
 * refilled.
 */
using System;
using System.Runtime.InteropServices;

namespace TForm
{
        public partial class TUWaveOut
        {
            private unsafe HWAVEOUT__** mpHWaveOut;

            private unsafe wavehdr_tag*[] mpWaveHdr;

            private IntPtr[] mDataPtr;

            private int[] mDataLen;

            public int mDBIdx;

            public const int M_WOM_DONE = 957;

            public static int SAMPLE_SEC;

            public static int BIT_SAMPLE;

            public TUWaveOut()
                : this(IntPtr.Zero)
            {
            }

            /// <summary>
            /// hwnd receives M_WOM_DONE when it is not zero.
            /// </summary>
            public unsafe TUWaveOut(IntPtr hwnd)
            {
                // The handle lives in unmanaged memory so that its address stays fixed while
                // waveOutOpen writes to it.
                mpHWaveOut = (HWAVEOUT__**)Module1.malloc((uint)sizeof(HWAVEOUT__*));
                Module1.memset(mpHWaveOut, 0, (uint)sizeof(HWAVEOUT__*));
                tWAVEFORMATEX format = new tWAVEFORMATEX();
                format.wFormatTag = 1;// WAVE_FORMAT_PCM
                format.nChannels = 1;
                format.nSamplesPerSec = (uint)SAMPLE_SEC;
                format.wBitsPerSample = (ushort)BIT_SAMPLE;
                // With 16 bits per sample, nBlockAlign is 2 and nAvgBytesPerSec is 44100 * 2 =
                // 88200.
                format.nBlockAlign = (ushort)(BIT_SAMPLE / 8);
                format.nAvgBytesPerSec = (uint)(SAMPLE_SEC * format.nBlockAlign);
                // WAVE_MAPPER, and CALLBACK_WINDOW or CALLBACK_NULL.
                Module1.waveOutOpen(mpHWaveOut, 0xffffffff, &format, (uint)hwnd, 0, (hwnd == IntPtr.Zero) ? 0u : 0x10000u);
                mpWaveHdr = new wavehdr_tag*[2];
                mDataPtr = new IntPtr[2];
                mDataLen = new int[2];
                for (int i = 0; i < 2; i++)
                {
                    mpWaveHdr[i] = (wavehdr_tag*)Module1.malloc((uint)sizeof(wavehdr_tag));
                    // Zeroed headers read a dwFlags of 0 until their first use.
                    Module1.memset(mpWaveHdr[i], 0, (uint)sizeof(wavehdr_tag));
                }
                // -1 makes the first playDB use slot 1, because -1 & 1 is 1.
                mDBIdx = -1;
            }

            public static byte[] CreateSquare(float f, int ms, short volume)
            {
                byte[] array = null;
                // The byte count assumes 88200 bytes per second, so ms = 10 gives 882 bytes, which
                // is 441 samples of 2 bytes each.
                array = new byte[ms * 88200 / 1000];
                for (int i = 0; i < array.Length / 2; i++)
                {
                    // floor(2i * f / SAMPLE_SEC) counts half periods, and its parity maps to
                    // -volume or +volume; for f = 1000 samples 0 to 22 are -volume, so the level
                    // flips about every 22 samples.
                    int b = (((((int)((double)(float)(i << 1) * (double)f / SAMPLE_SEC)) % 2) << 1) - 1) * volume;
                    // Each sample is stored little-endian, with the low byte first.
                    array[i << 1] = (byte)b;
                    array[((i << 1) | 1)] = (byte)(b >> 8);
                }
                return array;
            }

            public bool getFlagDoneDB()
            {
                // Before any double-buffered play, there is nothing queued to wait for.
                if (mDBIdx < 0)
                {
                    return true;
                }
                return getFlagDone(mDBIdx);
            }

            public unsafe bool getFlagDone(int idx)
            {
                // A slot that has never played has no data and counts as done. 1 is WHDR_DONE.
                return (mDataPtr[idx] == IntPtr.Zero) || ((mpWaveHdr[idx]->dwFlags & 1) != 0);
            }

            public unsafe uint play(int idx, IntPtr data, uint length)
            {
                wavehdr_tag* hdr = mpWaveHdr[idx];
                // The slot may still hold its previous preparation, so it is released before the
                // pointer and length are replaced.
                Module1.waveOutUnprepareHeader(*mpHWaveOut, hdr, (uint)sizeof(wavehdr_tag));
                hdr->lpData = (sbyte*)data;
                hdr->dwBufferLength = length;
                hdr->dwFlags = 0;
                Module1.waveOutPrepareHeader(*mpHWaveOut, hdr, (uint)sizeof(wavehdr_tag));
                uint result = Module1.waveOutWrite(*mpHWaveOut, hdr, (uint)sizeof(wavehdr_tag));
                // Keeps this instance reachable until the native calls above return.
                GC.KeepAlive(this);
                return result;
            }

            public unsafe uint play(int idx, byte[] buf, uint offset, uint length)
            {
                uint result;
                // Clamps the length so the copy never reads past the end of buf.
                length = Math.Min(length, ((uint)buf.Length) - offset);
                if (mDataPtr[idx] != IntPtr.Zero)
                {
                    // Each slot owns one malloc block, and the previous one is freed when the slot
                    // is refilled.
                    Module1.free(mDataPtr[idx].ToPointer());
                }
                IntPtr pv = (IntPtr)Module1.malloc(length);
                mDataPtr[idx] = pv;
                mDataLen[idx] = ((int)length);
                Marshal.Copy(buf, (int)offset, mDataPtr[idx], ((int)length));
                GC.KeepAlive(this);
                result = play(idx, mDataPtr[idx], (uint)mDataLen[idx]);
                return result;
            }

            public uint play(int idx, byte[] buf)
            {
                uint result = play(idx, buf, 0, (uint)buf.Length);
                return result;
            }

            /// <summary>
            /// ダブルバッファ再生。
            /// </summary>
            /// <param name="buf"></param>
            /// <returns></returns>
            public uint playDB(byte[] buf)
            {
                // Slots go 1, 0, 1, 0 as mDBIdx moves from -1 to 0, 1, 2 (masked back to 0); after
                // the call mDBIdx names the slot that getFlagDoneDB checks next.
                uint result = play(mDBIdx & 1, buf);
                mDBIdx++;
                if (mDBIdx >= 0)
                {
                    mDBIdx &= 1;
                }
                return result;
            }

            public unsafe uint reset()
            {
                uint result = Module1.waveOutReset((*mpHWaveOut));
                GC.KeepAlive(this);
                return result;
            }

            /// <summary>
            /// 均一な音量を指定する
            /// </summary>
            /// <param name="val"></param>
            /// <returns></returns>
            public uint setVolume(ushort val)
            {
                uint result = setVolumeLR(val, val);
                return result;
            }

            /// <summary>
            /// 左右独立した音量を指定する
            /// </summary>
            /// <param name="left">左音量</param>
            /// <param name="right">右音量</param>
            /// <returns></returns>
            public unsafe uint setVolumeLR(ushort left, ushort right)
            {
                // For example, left 0xFFFF and right 0x8000 combine to 0x8000FFFF.
                uint result = Module1.waveOutSetVolume(*mpHWaveOut, (uint)(left & 65535) | ((uint)(right & 65535) << 16));
                GC.KeepAlive(this);
                return result;
            }

            /// <summary>
            /// Instance constructors read these values, so changes only affect players that are
            /// created afterward.
            /// </summary>
            static TUWaveOut()
            {
                BIT_SAMPLE = 16;
                SAMPLE_SEC = 44100;
            }
        }
}
