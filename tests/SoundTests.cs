/*
 * Checks TForm's sound code by reading back the PCM bytes appended to the file named in
 * WINMM_STUB_PCM. Sounded returns only the bytes a call added, and Samples turns them into 16-bit
 * samples. Each instance resets the volume to 0xffff and empties the file.
 */
using System;
using System.IO;
using Xunit;

namespace TForm.Tests
{
	// Reads back what the winmm stand-in (stubs/winmm.c) records.
	public class SoundTests : TForm
	{
		static readonly string sPcm = Path.Combine(Path.GetTempPath(), "tform-tests.pcm");

		static SoundTests()
		{
			// This is set in the static constructor so the variable exists before any test plays a
			// sound.
			Environment.SetEnvironmentVariable("WINMM_STUB_PCM", sPcm);
		}

		public SoundTests()
		{
			PSG_mWO.setVolume(0xffff);
			File.WriteAllBytes(sPcm, new byte[0]);
		}

		static byte[] Sounded(Action a)
		{
			long from = new FileInfo(sPcm).Length;
			a();
			byte[] all = File.ReadAllBytes(sPcm);
			byte[] added = new byte[all.Length - from];
			Array.Copy(all, from, added, 0, added.Length);
			return added;
		}

		static short[] Samples(byte[] pcm)
		{
			short[] s = new short[pcm.Length / 2];
			Buffer.BlockCopy(pcm, 0, s, 0, pcm.Length);
			return s;
		}

		[Fact]
		public void NoteIsA30msSquareWave()
		{
			short[] s = Samples(Sounded(() => PSG_playOntei(81)));
			// 30 ms at 44100 samples per second is 1323 samples.
			Assert.Equal(1323, s.Length);
			Assert.All(s, v => Assert.Equal(10000, Math.Abs((int)v)));
			// 110 Hz: the first half-period is 44100 / 220 = 200.45 samples.
			Assert.Equal(-10000, s[200]);
			Assert.Equal(10000, s[201]);
			Assert.Empty(Sounded(() => PSG_playOntei(0xff)));
			Assert.Empty(Sounded(() => PSG_playOntei(0x80)));
		}

		[Fact]
		public void VolumeScalesTheSamples()
		{
			PSG_setVolume(100);
			short[] s = Samples(Sounded(() => PSG_playOntei(81)));
			// Volume 100 is expected to scale samples by 20000/65535, so -200000000 / 65535
			// truncates to -3051.
			Assert.Equal(-10000 * 20000 / 65535, s[0]);
		}

		[Fact]
		public void PlayDBAlternatesSlots()
		{
			TUWaveOut wo = new TUWaveOut();
			byte[] a = TUWaveOut.CreateSquare(100, 10, 1000);
			byte[] b = TUWaveOut.CreateSquare(200, 10, 2000);
			Assert.True(wo.getFlagDoneDB());
			Assert.Equal(a, Sounded(() => wo.playDB(a)));
			// Each playDB uses the next of two slots, 0, 1 and then 0 again, and passes the bytes
			// through unchanged.
			Assert.Equal(0, wo.mDBIdx);
			Assert.True(wo.getFlagDoneDB());
			Assert.Equal(b, Sounded(() => wo.playDB(b)));
			Assert.Equal(1, wo.mDBIdx);
			Assert.True(wo.getFlagDoneDB());
			Assert.Equal(a, Sounded(() => wo.playDB(a)));
			Assert.Equal(0, wo.mDBIdx);
		}

		// Track 0: 60 for 1 unit, 62 for 2, then PSG_MC_T. Track 1: 70 for 3 units, then PSG_MC_T2.
		unsafe void PlayScore(bool repeat, int[] notes)
		{
			PSG_mTempo = 2;
			PSG_mRepeat = repeat;
			// The fixed block keeps both arrays pinned while PSG_mSC points into them, so every
			// tick runs inside it.
			fixed (byte* t0 = new byte[] { 60, 1, 62, 2, PSG_MC_T }, t1 = new byte[] { 70, 3, PSG_MC_T2 })
			{
				PSG_mSC[0] = t0;
				PSG_mSC[1] = t1;
				PSG_start();
				foreach (int n in notes)
				{
					byte[] sounded = Sounded(PSG_tick);
					Assert.Equal(n < 0 ? new byte[0] : PSG_mBuf[n], sounded);
				}
			}
		}

		[Fact]
		public void TracksTakeTurnsAndRepeat()
		{
			// Ticks alternate between tracks, and a note lasts its length times the tempo in its
			// own track's turns: 60 twice, 62 four times and 70 six times. After that, track 0
			// repeats from PSG_MC_T while track 1 stays silent after PSG_MC_T2.
			PlayScore(true, new[] { 60, 70, 60, 70, 62, 70, 62, 70, 62, 70, 62, 70, 60, -1, 60, -1, 62, -1 });
		}

		[Fact]
		public void TracksStopWithoutRepeat()
		{
			PlayScore(false, new[] { 60, 70, 60, 70, 62, 70, 62, 70, 62, 70, 62, 70, -1, -1, -1 });
		}

		[Fact]
		public void StopSilencesEveryTrack()
		{
			PlayScore(true, new[] { 60, 70 });
			PSG_stop();
			Assert.Equal(new[] { -1, -1, -1 }, PSG_mIdx);
			Assert.Empty(Sounded(PSG_tick));
			Assert.Empty(Sounded(PSG_tick));
		}
	}
}
