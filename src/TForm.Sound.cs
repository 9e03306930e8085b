using System;

namespace TForm
{
public partial class TForm
{
	protected static byte PSG_MC_T = 0xfe;
	protected static byte PSG_MC_T2 = 0xf3;
	protected static byte[][] PSG_mBuf = new byte[128][];
	protected static int[] PSG_mIdx = new int[3]{ -1,-1,-1 };
	protected static int[] PSG_mKey = new int[3];
	protected static int[] PSG_mLen = new int[3]{ 0,0,0 };
	protected static bool PSG_mRepeat = true;
	unsafe protected static byte*[] PSG_mSC = new byte*[3];
	protected static byte PSG_mTempo = 3;
	protected static int PSG_mTrack = 0;
	protected static TUWaveOut PSG_mWO = new TUWaveOut();

	protected static void PSG_playOntei(byte val)
	{
		// 0xff silences output, and values 0x80 to 0xfe are ignored.
		if (val == 0xff)
		{
			PSG_mWO.reset();
		}
		else if (val < 0x80)
		{
			if (PSG_mBuf[val] == null)
			{
				// Frequency is 55·2^((val-69)/12) Hz, so val 69 gives 55 Hz and 81 gives 110 Hz.
				// Each note's buffer is built once and cached.
				PSG_mBuf[val] = TUWaveOut.CreateSquare((float)(55.0 * Math.Pow(2, (val + 3 - 72) / (double)12)), 30, 10000);
			}
			PSG_mWO.reset();
			PSG_mWO.play(0, PSG_mBuf[val]);
		}
	}

	protected static void PSG_setVolume(byte val)
	{
		PSG_mWO.setVolume((ushort)(val * 200));
	}

	protected static void PSG_start()
	{
		PSG_mIdx[0] = 0;
		PSG_mIdx[1] = 0;
		PSG_mIdx[2] = -1;
		PSG_mLen[0] = 0;
		PSG_mLen[1] = 0;
		PSG_mLen[2] = 0;
		PSG_mTrack = 0;
	}

	protected static void PSG_stop()
	{
		PSG_mIdx[0] = -1;
		PSG_mIdx[1] = -1;
		PSG_mIdx[2] = -1;
		PSG_playOntei(0xff);
	}

	unsafe protected static void PSG_tickT(int t)
	{
		// A score is pairs of a note byte (for PSG_playOntei) and a length byte, in units of
		// PSG_mTempo ticks. PSG_MC_T in a note's place ends the track, which starts over while
		// PSG_mRepeat is set; PSG_MC_T2 ends it for good.
		if (PSG_mIdx[t] < 0)
		{
			return;
		}
		if (PSG_mLen[t] <= 0)
		{
			byte key = PSG_mSC[t][PSG_mIdx[t]];
			if (key == PSG_MC_T && PSG_mRepeat)
			{
				PSG_mIdx[t] = 0;
				key = PSG_mSC[t][0];
			}
			if (key == PSG_MC_T || key == PSG_MC_T2)
			{
				PSG_mIdx[t] = -1;
				return;
			}
			PSG_mKey[t] = key;
			PSG_mLen[t] = PSG_mSC[t][PSG_mIdx[t] + 1] * PSG_mTempo;
			PSG_mIdx[t] += 2;
		}
		// Each buffer lasts about two frames, so the note is played again on every tick of the track.
		--PSG_mLen[t];
		PSG_playOntei((byte)PSG_mKey[t]);
	}

	protected static void PSG_tick()
	{
		PSG_tickT(PSG_mTrack);
		// Track 0 runs on one call, and tracks 1 and 2 on the next.
		if (PSG_mTrack == 1)
		{
			PSG_tickT(2);
		}
		PSG_mTrack = 1 - PSG_mTrack;
	}
}
}
